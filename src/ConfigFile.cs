using System.Configuration;
namespace UserInfoLib
{
    //出於方便的原因，類中的每個成員都做為public處理
    public class ConfigFile
    {
        //定義連接字符串
        public static readonly string stringConnection = ConfigurationSettings.AppSettings["SrtConnection"];
    }
}
