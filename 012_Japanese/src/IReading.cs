/*
 * Primary and optional secondary reading; GetReadings returns the secondary one only when it is
 * non-empty.
 */
namespace Japanese
{
    public interface IReading
    {
        string Reading { get; }
        string SecondaryReading { get; }

        bool HasAnotherPossibleReading => !string.IsNullOrEmpty(SecondaryReading);

        public string[] GetReadings()
        {
            if(HasAnotherPossibleReading)
                return new[] {Reading, SecondaryReading};
            
            return new[] {Reading};
        }
    }
}
