/*
 * The two ways a wizard can end: finished or cancelled.
 */
namespace com.ibm.team.foundation.ui.wizards
{
    public enum WizardResult
    {
        FINISH,
        CANCEL
    }
}
