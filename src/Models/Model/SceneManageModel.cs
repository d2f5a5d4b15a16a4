/*
 * Scene settings record with no logic. Identifiers and light values are strings, while the enable
 * flag and the three keep flags for brightness, colour temperature and colour are ints. Colour
 * also has separate R, G, B, W, A, X and Y component fields.
 */
namespace DaliGatewayConfiguration.Models.Model
{
	public class SceneManageModel
	{
		public string Scsno { get; set; }

		public string Ksno { get; set; }

		public string GradientTime { get; set; }

		public string Channel { get; set; }

		public string Number { get; set; }

		public string Type { get; set; }

		public int IsEnable { get; set; }

		public string Brightness { get; set; }

		public int KeepBrightness { get; set; }

		public string ColourTemperature { get; set; }

		public int KeepColourTemperature { get; set; }

		public string Colour { get; set; }

		public int KeepColour { get; set; }

		public string ColourR { get; set; }

		public string ColourG { get; set; }

		public string ColourB { get; set; }

		public string ColourW { get; set; }

		public string ColourA { get; set; }

		public string ColourX { get; set; }

		public string ColourY { get; set; }

		public SceneManageModel()
		{
		}
	}
}
