// Stand-in for ClickOnce's ApplicationDeployment (Mono's System.Deployment is empty), compiled in
// only off Windows. The program is never a ClickOnce deployment here, so CurrentDeployment throws
// as the real one does for such a program, and the caller's own fallback runs.
namespace System.Deployment.Application
{
    internal class ApplicationDeployment
    {
        public static ApplicationDeployment CurrentDeployment
        {
            get { throw new InvalidOperationException("Application identity is not set."); }
        }

        public string DataDirectory { get; private set; }
    }
}
