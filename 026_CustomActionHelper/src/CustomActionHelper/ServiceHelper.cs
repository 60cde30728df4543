/*
 * Reports whether a Windows service is running, and any other status gives false. Status throws
 * InvalidOperationException for an unknown service, which is caught here so the answer is false,
 * and Close runs either way.
 */
using System;
using System.ServiceProcess;

namespace CustomActionHelper
{
    public static class ServiceHelper
    {
        public static bool isServiceRunning(string service_name)
        {
            ServiceController sc = new ServiceController(service_name);
            bool result = false;

            try 
            {
                if (sc.Status == ServiceControllerStatus.Running)
                    result = true;
            }
            catch (InvalidOperationException)
            {
            }
            finally 
            {
                sc.Close();
            }

            return result;
        }
    }
}
