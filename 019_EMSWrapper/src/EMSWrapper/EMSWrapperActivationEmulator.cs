/*
 * Supplies IOneStepLicenseActivator instances: Create gives the real OneStepActivationImpl, while
 * CreateEmulator gives one that ignores its input, blocks the calling thread for pauseMs
 * milliseconds and returns the ActivationResult it was built with.
 */
using System;
using System.Collections.Generic;
using EMS;
using System.Threading;
namespace EMSWrapper
{
   //SimpleFactory
   public sealed class OneStepActivationFactory
   {
      public OneStepActivationFactory()
      {
      }

      public IOneStepLicenseActivator Create()
      {
         return new OneStepActivationImpl();
      }

      
      public IOneStepLicenseActivator CreateEmulator(ActivationResult response, Int32 pauseMs)
      {
         return new OneStepActivationEmulator(response, pauseMs);
      }
   }

   sealed class OneStepActivationEmulator : IOneStepLicenseActivator
   {
      private readonly ActivationResult response;
      private readonly int pauseMs;

      public OneStepActivationEmulator(ActivationResult response, int pauseMs)
      {
         this.response = response;
         this.pauseMs = pauseMs;
      }

      /// <summary>
      /// Every call returns the same response object and reads neither input nor details, so a
      /// caller can fix both the outcome and the delay.
      /// </summary>
      public ActivationResult OneStepActivation(ref Dictionary<int, String> input, int details)
      {
         Thread.Sleep(pauseMs);
         return response;
      }
   }
}
