/*
 * Base class that turns errors into OnError text messages. Exceptions are logged and reported as
 * the info prefix plus the exception message. The exception is an NAudio MmException for a bad
 * device id or a missing driver, which maps to a fixed localized message without logging.
 */
using System;
using NAudio;

namespace PlayerViewModel.Moduls
{
    public class ErrorModule
    {
        public event Action<String> OnError;
        public log4net.ILog logger = LogLib.Logger.GetLogger();

        protected void RaiseOnError(String error)
        {
            Action<String> handler = OnError;
            if (handler != null) handler(error);
        }

        protected void RaiseOnError(String info, Exception ex)
        {
            if (ex is MmException)
            {
                MmException mmException = ex as MmException;
                switch (mmException.Result)
                {
                    case MmResult.BadDeviceId:
                        RaiseOnError(Properties.Resource.PlayerNoDevices);
                        break;
                    case MmResult.NoDriver:
                        RaiseOnError(Properties.Resource.PlayerDeviceOff);
                        break;
                    default:
                        logger.Error(info, ex);
                        RaiseOnError(info + ex.Message);
                        break;
                }
            }
            else
            {
                logger.Error(info, ex);
                RaiseOnError(info + ex.Message);
            }

        }

    }
}
