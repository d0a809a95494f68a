/*
 * Holds the texts shown on the About page. About.BindData fills each property, already prefixed
 * with its label where one applies, and binds the object as the grid's data context.
 */
using System;

namespace SystemSettings.Models
{
    public class AboutModel
    {
        public string Version { get; set; }

        public string Company { get; set; }

        public string Product { get; set; }

        public string CopyrightZh { get; set; }

        public string CopyrightEn { get; set; }

        public string ServiceTel { get; set; }

        public string OfficialWebsite { get; set; }
    }
}
