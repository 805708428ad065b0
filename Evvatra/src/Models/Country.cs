/*
 * Country entry with code, flag, description, forbidden characters and plate formats.
 */
using System.Collections.Generic;

namespace Evvatra.Models
{
    public class Country
    {
        public Country()
        {
            ForbiddenCharecters = string.Empty;
        }

        public string Description { get; set; }
        public string Description2
        {
            get
            {
                // Flag "A" and Description "B" give "A B"; a null part becomes empty, leaving the
                // space.
                return Flag + " " + Description;
            }
        }
        public string ForbiddenCharecters { get; set; }
        public string Code { get; set; }
        public string Flag { get; set; }
        public List<PlateFormat> PlateFormats { get; set; }
    }
}
