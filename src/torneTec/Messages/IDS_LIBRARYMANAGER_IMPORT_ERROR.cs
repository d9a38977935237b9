/*
 * Defines a parameterless error message with code 9 for the RoadGeometryGenerator module, shown as
 * a Yes/No dialog whose default button is No.
 */
using torneTec.Common.MessageHandler;

namespace torneTec.Messages
{
    public class IDS_LIBRARYMANAGER_IMPORT_ERROR : BaseMessage
    {
        public IDS_LIBRARYMANAGER_IMPORT_ERROR()
            : base(Severity.Error)
        {
            ModuleName = "RoadGeometryGenerator";
            MainModuleNumber = 31;
            SubModuleNumber = 9;
            MessageCode = 9;
            DialogFormat = DialogFormat.YesNo_Dialog_Defaultbutton_No;
        }
    }
}
