/*
 * Defines a message of question severity that carries a file name as its parameter, with code 6,
 * shown as a Yes/No/Cancel dialog that defaults to No.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.Messages
{
    public class IDS_ROADGENERATOR_CONFIRMATION : BaseMessage
    {
        public IDS_ROADGENERATOR_CONFIRMATION(string filename)
            : base(Severity.Question)
        {
            ModuleName = "RoadGeometryGenerator";
            MainModuleNumber = 31;
            SubModuleNumber = 9;
            MessageCode = 6;
            DialogFormat = DialogFormat.YesNoCancel_Dialog_Defaultbutton_No;
            AddParameter(filename);
        }
    }
}
