/*
 * Defines an info message that passes the given text on as its one parameter, with code 4 and a
 * Yes/No dialog that defaults to No.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.Messages
{
    public class IDS_INFORMATION : BaseMessage
    {
        public IDS_INFORMATION(string info)
            : base(Severity.Info)
        {
            ModuleName = "RoadGeometryGenerator";
            MainModuleNumber = 31;
            SubModuleNumber = 9;
            MessageCode = 4;
            DialogFormat = DialogFormat.YesNo_Dialog_Defaultbutton_No;
            AddParameter(info);
        }
    }
}
