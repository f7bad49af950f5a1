/*
 * Declares string-returning lookups for the security-root, project-area, operation and
 * operation-report service URLs, plus an operation URI by name and a report for a given operation
 * URL, each taking a progress monitor.
 */
using System;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.process.client
{
    public interface IJFSClient
    {
        String GetSecurityRootServiceURL(IProgressMonitor monitor);
        String GetProjectAreaServiceURL(IProgressMonitor monitor);
        String GetOperationURI(String operationName, IProgressMonitor monitor);
        String GetOperationServiceURL(IProgressMonitor monitor);
        String GetOperationReport(String operationURL, IProgressMonitor monitor);
        String GetOperationReportServiceURL(IProgressMonitor monitor);
    }
}
