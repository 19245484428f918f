/*
 * An abstract base for network-device configuration specs that hold a NetworkProfile. Subclasses
 * supply the target lookup, its check and the task creation. PrintProfile skips a null profile and
 * logs any exception at trace level instead of throwing. The pre-task and post-task default to
 * null.
 */
using System;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.VMware{
    internal abstract class NetworkDeviceConfigSpec{

        protected NetworkProfile profile;

        protected abstract void PrintProfileImpl();
        internal abstract void GetTargetModel();
        internal abstract void GetTargetObject();
        internal abstract bool CheckTargetObject(VMwareOperation.NotifyMessageMethod notifyMessage);
        internal abstract Task CreateTask();

        internal NetworkDeviceConfigSpec(NetworkProfile profile){
            this.profile = profile;
        }

        internal void PrintProfile(){
            try{
                if (profile == null){
                    return;
                }
                PrintProfileImpl();
            }catch (Exception ex){
                Logger.Out.Trace1(ex.Message);
            }
        }

        internal virtual Task CreatePreTask(){
            return null;
        }

        internal virtual Task CreatePostTask(){
            return null;
        }
    }
}
