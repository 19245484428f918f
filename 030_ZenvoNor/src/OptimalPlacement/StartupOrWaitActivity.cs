/*
 * Picks, for one target machine, between starting it and waiting on a start already under way,
 * with the shared StartingHostRegistry marking which activity owns the startup. The first caller
 * to find the machine unregistered registers it and gets a startup activity. Any later caller,
 * while the machine stays registered, gets a wait activity instead. The registration is dropped
 * when this activity ends, or in Cleanup if that end handler has not run.
 */
using System;
using System.Linq;
using System.Text;

using ZenvoNor.Model;
using ZenvoNor.ActionSequence;
using ZenvoNor.Provider;

namespace ZenvoNor.OptimalPlacement
{
    public class StartupOrWaitActivity : SelectOneActivity
    {
        /// <summary>
        /// Seconds; SelectOne multiplies this by 1000, so the wait activity is given 600000.
        /// </summary>
        private const int WAIT_TIME = 600;

        private Machine targetMachine;
        private Boolean cleanup = false;
        private Boolean useOptimized;
        public override string NickName
        {
            get
            {
                StringBuilder n = new StringBuilder("startup|wait");
                n.Append(":");
                n.Append(this.targetMachine.Name);
                return n.ToString();
            }
        }


        public StartupOrWaitActivity(Boolean useOptimized, Machine targetMachine) 
        {
            if (targetMachine == null) throw new ArgumentNullException("target machine is null.");
            this.targetMachine = targetMachine;
            this.useOptimized = useOptimized;
        }


        protected override Activity SelectOne()
        {
            // The check and Register happen under one lock, so two of these activities for the
            // same machine cannot both find it unregistered and both start it.
            lock (StartingHostRegistry.Instance)
            {
                if (StartingHostRegistry.Instance.IsRegistered(targetMachine)) {
                    Trace1.Log("select -> wait");
                    return new WaitStartupHostActivity(targetMachine, WAIT_TIME * 1000, true);
                }

                StartingHostRegistry.Instance.Register(targetMachine);
                Trace1.Log("select -> startup");

                // Lets Cleanup unregister the machine if OnEnd never fires; the handler clears it
                // so the machine is not unregistered a second time.
                cleanup = true;
                this.OnEnd += delegate(Activity activity)
                {
                    StartingHostRegistry.Instance.Unregister(targetMachine);
                    cleanup = false;
                };

                if (useOptimized)
                {
                    return new OptimizedStartupActivity(
                        false,
                        true,
                        new Machine[] { targetMachine }
                    );
                }
                else
                {
                    return new StartupActivity(
                        0,
                        false,
                        true,
                        new Machine[] { targetMachine }
                    );
                }
            }
        }

        public override void Cleanup()
        {
            base.Cleanup();
            if (cleanup)
            {
                Trace5.Log("cleanup starting host registry : Id = " + this.Id);
                StartingHostRegistry.Instance.Unregister(targetMachine);
            }
        }
    }

}
