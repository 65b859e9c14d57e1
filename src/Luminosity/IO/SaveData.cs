/*
 * Holds the input control schemes and a scheme name for each of four players; a new instance
 * starts with an empty list and all four names null.
 */
using System.Collections.Generic;

namespace Luminosity.IO
{
    public class SaveData
    {
        public List<ControlScheme> ControlSchemes;

        public string PlayerOneScheme;

        public string PlayerTwoScheme;

        public string PlayerThreeScheme;

        public string PlayerFourScheme;

        public SaveData()
        {
            ControlSchemes = new List<ControlScheme>();
            PlayerOneScheme = null;
            PlayerTwoScheme = null;
            PlayerThreeScheme = null;
            PlayerFourScheme = null;
        }
    }
}
