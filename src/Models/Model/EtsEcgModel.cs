/*
 * Record of one ECG entry with its channel and type, all as strings.
 */
using System;

namespace DaliGatewayConfiguration.Models.Model
{
    public class EtsEcgModel
    {
        public string Channel { get; set; }

        public string Ecg { get; set; }

        public string Type { get; set; }
    }
}
