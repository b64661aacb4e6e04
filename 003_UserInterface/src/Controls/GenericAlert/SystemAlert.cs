/*
 * An alert variant with its own view ID, not the main instance.
 */
namespace UserInterface.Controls.GenericAlert
{
    public class SystemAlert : GenericAlert
    {
        public SystemAlert()
        {
            ViewId = "ui_systemAlert";
            IsMainInstance = false;
        }
    }
}
