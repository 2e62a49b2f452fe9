/*
 * Pairs a data series with a line thickness so it can be drawn as a line chart.
 */
namespace Graph
{
    public record LineChartSerie(ISerie Serie, float Thickness) : IDrawnSerie, IThickness;
}
