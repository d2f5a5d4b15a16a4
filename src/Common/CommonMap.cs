/*
 * Lookup tables that map stored numeric codes to the labels shown in selection lists: brightness
 * percentages with a special 255 entry, fade-time steps and dimming curve names.
 */
using DaliGatewayConfiguration.Models.ViewModel;
using System.Collections.Generic;

namespace DaliGatewayConfiguration.Common
{
    public class CommonMap
    {
        /// <summary>
        /// Builds a new dictionary on each call, with keys 0 to 100 labelled as percentages plus
        /// key 255 for leaving the level unchanged.
        /// </summary>
        public static Dictionary<int, string> PowerFailBrightness()
        {
            Dictionary<int, string> brightnessType = new Dictionary<int, string>();
            for (int i = 0; i <= 100; i++)
            {
                brightnessType.Add(i, i.ToString() + " %");
            }
            brightnessType.Add(255, "Unchange");
            return brightnessType;
        }
        /// <summary>
        /// Same 0 to 100 range as PowerFailBrightness, but key 255 stands for restoring the level
        /// held before the failure.
        /// </summary>
        public static Dictionary<int, string> PowerOnBrightness()
        {
            Dictionary<int, string> brightnessType = new Dictionary<int, string>();
            for (int i = 0; i <= 100; i++)
            {
                brightnessType.Add(i, i.ToString() + " %");
            }
            brightnessType.Add(255, "Value before failure");
            return brightnessType;
        }
        /// <summary>
        /// Fade codes run from 0 to 15. From code 1 on, each label is about √2 times the previous
        /// one, e.g. 2.0s, then 2.8s, then 4.0s. One shared instance serves all callers, so any
        /// change to it is seen everywhere.
        /// </summary>
        public static Dictionary<int, string> FadeTime = new Dictionary<int, string>
        {
            {
                0,
                "0s"
            },
            {
                1,
                "0.7s"
            },
            {
                2,
                "1.0s"
            },
            {
                3,
                "1.4s"
            },
            {
                4,
                "2.0s"
            },
            {
                5,
                "2.8s"
            },
            {
                6,
                "4.0s"
            },
            {
                7,
                "5.6s"
            },
            {
                8,
                "8.0s"
            },
            {
                9,
                "11.3s"
            },
            {
                10,
                "16s"
            },
            {
                11,
                "22.6s"
            },
            {
                12,
                "32s"
            },
            {
                13,
                "45.2s"
            },
            {
                14,
                "64s"
            },
            {
                15,
                "90.5s"
            }
        };

        public static Dictionary<int, string> DimmingCurve
        {
            // A new dictionary is built on each read, so the labels come from LangHelper in
            // whatever language is active at that moment.
            get {
                return new Dictionary<int, string>
                {
                    {
                        0,
                        LangHelper.Lang("lang2024052901")
                    },
                    {
                        1,
                        LangHelper.Lang("lang2024052902")
                    }
                };
            }
        }
    }
}
