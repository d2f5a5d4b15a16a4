/*
 * Holds one channel's diagnosis figures for display: a total, a fault count and a percentage
 * overall, for lamps and for amperite. Each numeric setter raises a change only when the new value
 * differs from the stored one. Clone gives a shallow copy for separate editing or display.
 */
using DaliGatewayConfiguration.Common;
using DaliGatewayConfiguration.Enums;
using Knx.Ets.Sdk.Project;

namespace DaliGatewayConfiguration.Models.ViewModel
{
    public class DiagnosisStatisticsViewModel : ViewModelBase
    {
        /// <summary>
        /// MemberwiseClone copies every field, so the copy starts with the same numbers and the
        /// same Channel string. Later assignments to a numeric property of either object leave the
        /// other's value unchanged.
        /// </summary>
        public DiagnosisStatisticsViewModel Clone()
        {
            return (DiagnosisStatisticsViewModel)MemberwiseClone();
        }

        /// <summary>
        /// A plain auto-property, so changing it after binding raises no notification.
        /// </summary>
        public string Channel { get; set; }

        private float total;

        public float Total
        {
            get => total;
            set
            {
                // Float comparison: NaN never equals itself, so assigning NaN raises a change on
                // every set, while 0 and -0 compare equal and raise none.
                if (total != value)
                {
                    total = value;
                    OnPropertyChanged(nameof(Total));
                }
            }
        }

        private float faultCount;

        public float FaultCount
        {
            get => faultCount;
            set
            {
                if (faultCount != value)
                {
                    faultCount = value;
                    OnPropertyChanged(nameof(FaultCount));
                }
            }
        }
        private float totalpercen;

        /// <summary>
        /// Stored exactly as given. Nothing in this class computes it from Total and FaultCount, so
        /// it must be assigned along with them.
        /// </summary>
        public float TotalPercen
        {
            get => totalpercen;
            set
            {
                if (totalpercen != value)
                {
                    totalpercen = value;
                    OnPropertyChanged(nameof(TotalPercen));
                }
            }
        }
        private float lampTotal;

        public float LampTotal
        {
            get => lampTotal;
            set
            {
                if (lampTotal != value)
                {
                    lampTotal = value;
                    OnPropertyChanged(nameof(LampTotal));
                }
            }
        }
        private float lampFaultCount;

        public float LampFaultCount
        {
            get => lampFaultCount;
            set
            {
                if (lampFaultCount != value)
                {
                    lampFaultCount = value;
                    OnPropertyChanged(nameof(LampFaultCount));
                }
            }
        }
        private float lampPercen;

        /// <summary>
        /// Like TotalPercen, set independently of LampTotal and LampFaultCount.
        /// </summary>
        public float LampPercen
        {
            get => lampPercen;
            set
            {
                if (lampPercen != value)
                {
                    lampPercen = value;
                    OnPropertyChanged(nameof(LampPercen));
                }
            }
        }
        private float amperiteTotal;

        public float AmperiteTotal
        {
            get => amperiteTotal;
            set
            {
                if (amperiteTotal != value)
                {
                    amperiteTotal = value;
                    OnPropertyChanged(nameof(AmperiteTotal));
                }
            }
        }

        private float amperiteFaultCount;

        public float AmperiteFaultCount
        {
            get => amperiteFaultCount;
            set
            {
                if (amperiteFaultCount != value)
                {
                    amperiteFaultCount = value;
                    OnPropertyChanged(nameof(AmperiteFaultCount));
                }
            }
        }
        private float amperiteFaultPercen;

        /// <summary>
        /// Follows the same pattern for the amperite counters: stored as given and raising a change
        /// only on a new value.
        /// </summary>
        public float AmperiteFaultPercen
        {
            get => amperiteFaultPercen;
            set
            {
                if (amperiteFaultPercen != value)
                {
                    amperiteFaultPercen = value;
                    OnPropertyChanged(nameof(AmperiteFaultPercen));
                }
            }
        }
    }
}
