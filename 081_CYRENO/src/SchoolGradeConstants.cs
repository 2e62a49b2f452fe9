/*
 * Maps school grade codes to palette colors: "1" to "6" for elementary grades and "J1" to "J3" for
 * junior high.
 */
using System.Collections.Generic;
using Tools;
using UnityEngine;

public static class SchoolGradeConstants
{
    private static readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>()
    {
        // Elementary school
        {"1", DB16ColorPalette.Peppermint},
        {"2", DB16ColorPalette.Leaf},
        {"3", DB16ColorPalette.CadetBlue},
        {"4", DB16ColorPalette.Indigo},
        {"5", DB16ColorPalette.RootBeer},
        {"6", DB16ColorPalette.Flint},
        // Junior high school
        {"J1", DB16ColorPalette.BirthdaySuit},
        {"J2", DB16ColorPalette.Banana},
        {"J3", DB16ColorPalette.Bronze},
    };

    public static Color GetColorFromSchoolGrade(string grade)
    {
        // Any other string, including an empty one, throws KeyNotFoundException, and null throws
        // ArgumentNullException.
        return _colors[grade];
    }
}
