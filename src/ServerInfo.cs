/*
 * Holds one server row for display. The constructor turns a country code and a load word into
 * image paths and picks a tooltip text.
 */
using System;
using System.Linq;

namespace VPN_Client_WPF
{
    public class ServerInfo
    {
        public string Name { get; set; }
        public string IP { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string CountryCode { get; set; }
        public string Flag { get; set; }
        public string Load { get; set; }
        public string Domain { get; set; }
        public string LoadTooltip { get; set; }


        /* CONSTRUCTORS */
        public ServerInfo(string name, string domain, string ip, string city, string country, string load, string code)
        {
            IP = ip;
            Name = name;
            Country = country;
            City = city;
            CountryCode = code;
            Domain = domain;
            // For example, code "DE" gives PATH_FLAGS + "de.png". code must not be null, or
            // ToLower throws.
            Flag = Properties.Resources.PATH_FLAGS + CountryCode.ToLower() + ".png";
            // Any load string that contains "bad", such as "bad", gets the slower-speed tooltip.
            if (load.Contains("bad"))
            {
                LoadTooltip = "You'll get faster speeds on diffrent server.";
            }
            else
            {
                LoadTooltip = "Plenty of room on this server!";
            }

            // When this is true, the tooltip and IP text are replaced and the load image becomes
            // "lock".
            if (isServerRestricted())
            {
                LoadTooltip = "Upgrade your account to access this server!";
                IP = "PRO Server - Upgrade";
                load = "lock";
            }

            // The load word becomes the image file name; for example, "bad" gives PATH_MISC +
            // "bad.png".
            Load = Properties.Resources.PATH_MISC + load + ".png";
        }

        public bool isServerRestricted()
        {
            return false;
        }


        /// <summary>
        /// Leaves Load, Domain and LoadTooltip null, while the other text properties are empty
        /// strings.
        /// </summary>
        public ServerInfo()
        {
            IP = "";
            Name = "";
            Country = "";
            Flag = "";
            City = "";
            CountryCode = "";
        }

    }
}
