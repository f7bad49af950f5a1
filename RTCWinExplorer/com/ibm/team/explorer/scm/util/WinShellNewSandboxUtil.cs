/*
 * Provides the shared look of the work-area windows (a gradient background and a Verdana flow
 * document) and launches the work-area creation wizard. CreateNewWorkAreaWithWizard builds a
 * UIOperation that opens BasicModeAcceptTeamInviteWizardController, with or without a preset
 * sandbox path. It then runs a blocking, non-cancelable runner whose background step hands that
 * operation to UIThreadManager under ThreadKey.CREATE_WORK_AREA. Exceptions are reported through
 * ExceptionHandler.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using com.ibm.team.explorer.scm.wizards.createworkarea;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.explorer.threading;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.explorer.scm.util;
using com.ibm.team.explorer.scm.resources;

namespace com.ibm.team.explorer.scm.util {
    public static class WinShellNewSandboxUtil {
        /// <summary>
        /// Start point (0,0) and end point (0,1) run the gradient top to bottom. It fades from
        /// steel blue at the top to white smoke halfway down, and the lower half stays solid white
        /// smoke.
        /// </summary>
        public static GradientBrush GetStandardBackground() {
            //Create a LinearGradientBrush to fill the window
            GradientBrush standardBackground =
                new LinearGradientBrush(
                    Colors.LightSteelBlue,
                    Colors.WhiteSmoke,
                    new Point(0, 0),
                    new Point(0, 1)
                );

            //Add more stops to the background
            standardBackground.GradientStops.Add(new GradientStop(Colors.LightSteelBlue, 0.0));
            // The constructor already places the two colors at 0 and 1, so these added stops
            // repeat them and add the midpoint that keeps the lower half solid.
            standardBackground.GradientStops.Add(new GradientStop(Colors.WhiteSmoke, 0.5));
            standardBackground.GradientStops.Add(new GradientStop(Colors.WhiteSmoke, 1.0));

            return standardBackground;
        }

        /// <summary>
        /// Builds a fresh document on each call, so one caller's changes to content or font never
        /// affect another's.
        /// </summary>
        public static FlowDocument GetStandardFlowDocument() {
            FlowDocument flowDocument =
                new FlowDocument() {
                    FontFamily = new FontFamily("Verdana"),
                    FontSize = 11
                };

            return flowDocument;
        }

        public static void CreateNewWorkAreaWithWizard(string sandboxPath) {

            UIOperation op;

            // A null or empty path opens the wizard without a preset location; otherwise the path
            // is passed to the wizard.
            if (string.IsNullOrEmpty(sandboxPath)) {
                op =
                    new UIOperation(
                        (DependencyObject uiParent) => {

                            var wizardController = new BasicModeAcceptTeamInviteWizardController(uiParent);
                            wizardController.Show();
                        }
                    );
            } else {
                op =
                    new UIOperation(
                        (DependencyObject uiParent) => {

                            var wizardController = new BasicModeAcceptTeamInviteWizardController(uiParent, sandboxPath);
                            wizardController.Show();
                        }
                    );
            }

            var progressMonitorDialog = new ProgressMonitorDialog(null, ScmWinExplorerResources.Create_Work_Area_Title);
            // Blocking with cancellation disabled, so the progress dialog cannot abandon the
            // hand-off of the wizard to the UI thread.
            var runner = new OperationRunner<object, object>(progressMonitorDialog) {
                IsBlocking = true,
                CanCancel = false
            };
            runner.Run(
                new OperationRunner<object, object>.RunWithProgress(
                    (_inparms, monitor) => {
                        try {

                            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWinExplorerResources.RunCreateWorkAreaWizardProgress, 100);
                            // The operation runs under the CREATE_WORK_AREA key and receives all
                            // 100 progress units. The input object is returned unchanged because
                            // callers need no result.
                            UIThreadManager.DefaultInstance.RunAsyncOperationInUIThread(
                                ThreadKey.CREATE_WORK_AREA,
                                op,
                                new SubProgressMonitor(monitor, 100)
                            );
                        } finally {
                            monitor.Done();
                        }
                        return _inparms;
                    }
                ), new object(),
                   new OperationRunner<object, object>.RunCompleted(
                       delegate(object inparms, object outparms, bool isCancelled, Exception e) {
                           // Only failures are acted on; a successful or cancelled run needs no
                           // follow-up.
                           if (e != null) {
                               ExceptionHandler.HandleException(ScmWinExplorerResources.Create_Work_Area_Title, ScmWinExplorerResources.Create_WorkArea_Error_Title, e);
                           }
                       }
                   )
            );
        }
    }
}
