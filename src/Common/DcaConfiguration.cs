/*
 * Application-wide settings: fixed identity constants, plus mutable static values for the
 * language, the resource path template and the counts and limits used elsewhere.
 */
namespace DaliGatewayConfiguration.Common;

public class DcaConfiguration
{
    public const string AppId = "M0085-A01D1";
    public const string Title = "KNX-DALI-2 Gateway Configuration";
    public const string AssemblyCompany = "JALRATIX SMART CO., LTD.";
    public const string Publisher = "JALRATIX";
    public const string Version = "1.0.0.8";

    public static string ProjectNotesId = "ProjectNotes";
    public static string Language = "zh_CN";
    /// <summary>
    /// {0} takes the language code, so zh_CN gives ".../Language/zh_CN.xaml".
    /// </summary>
    public static string LanguagePath = "/DaliGatewayConfiguration;component/Resources/Language/{0}.xaml";
    public static int SceneNumber = 16;
    public static int GroupNumber = 16;
    public static int EcgNumber = 64;
    /// <summary>
    /// Divisor that turns stored integer X/Y values into fractions: 3127 becomes 0.3127.
    /// </summary>
    public static int XyConvertValue = 10000;
    public static int MinColourTemperatureValue = 1000;
    public static int MaxColourTemperatureValue = 10000;
}
