/*
 * Plain scene record that holds every field as text, including the enable flag, brightness, colour
 * temperature, colour and fade time, with no logic of its own.
 */
namespace DaliGatewayConfiguration.Models.Model
{
	public class ReceiveSceneModel
	{
		public string SceneNo { get; set; }

		public string KnxSceneNo { get; set; }

		public string Channel { get; set; }

		public string Number { get; set; }

		public string Type { get; set; }

		public string Enable { get; set; }

		public string Brightness { get; set; }

		public string ColourTemperature { get; set; }

		public string Colour { get; set; }

		public string FadeTime { get; set; }

		public ReceiveSceneModel()
		{
		}
	}
}
