/*
 * Holds one colour as separate bindable channels: integer R, G, B, W and A values, double X and Y
 * values, and a hex string. Each setter stores its value and then raises PropertyChanged through
 * ViewModelBase with its own name, so a bound view refreshes one channel at a time. No setter
 * checks ranges or converts between forms, so whoever sets the values must keep the channels, the
 * X/Y pair and ColorHex consistent.
 */
using DaliGatewayConfiguration.Models.ViewModel;

namespace DaliGatewayConfiguration.Models.Model
{
    public class ColourModel : ViewModelBase
    {
        public int ColorR
        { 
            get { return colorR; } 
            set
            {
                colorR = value;
                OnPropertyChanged(nameof(ColorR));
            }
        }
        private int colorR;

        public int ColorG
        {
            get { return colorG; }
            set
            {
                colorG = value;
                OnPropertyChanged(nameof(ColorG));
            }
        }
        private int colorG;

        public int ColorB 
        { 
            get { return colorB; }
            set
            {
                colorB = value;
                OnPropertyChanged(nameof(ColorB));
            }
        }
        private int colorB;

        public int ColorW
        { get { return colorW; }
        set
            {
                colorW = value;
                OnPropertyChanged(nameof(ColorW));
            }
        }

        private int colorW;

        /// <summary>
        /// ColorA is stored like the other integer channels, and nothing ties it to ColorHex.
        /// </summary>
        public int ColorA
        {
            get { return colorA; }
            set
            {
                colorA = value;
                OnPropertyChanged(nameof(ColorA));
            }
        }
        private int colorA ;

        public double ColorX
        { 
            get { return colorX; }
            set
            {
                colorX = value;
                OnPropertyChanged(nameof(ColorX));
            }
        }
        private double colorX;

        public double ColorY
        {
            get { return colorY; }
            set
            {
                colorY = value;
                OnPropertyChanged(nameof(ColorY));
            }
        }
        private double colorY;

        public string ColorHex
        {
            get { return colorHex; }
            set
            {
                colorHex = value;
                OnPropertyChanged(nameof(ColorHex));
            }
        }
        private string colorHex;

        /// <summary>
        /// A new instance starts with every numeric channel at zero and ColorHex null.
        /// </summary>
        public ColourModel()
        {
        }
    }
}
