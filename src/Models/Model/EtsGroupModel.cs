/*
 * Record of one group number with its channel and type, all as strings.
 */
using System;

namespace DaliGatewayConfiguration.Models.Model
{
    public class EtsGroupModel
    {
        public string Channel { get; set; }

        public string GroupNo { get; set; }

        public string Type { get; set; }
    }
}
