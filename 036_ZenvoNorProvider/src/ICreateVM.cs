/*
 * Extends ICreateVMOperation with a template, a custom profile, a machine profile and an AutoOn
 * flag.
 */
using System;

namespace ZenvoNor.Provider
{
    public interface ICreateVM : ICreateVMOperation
    {
        Model.Scenario Template { get; }

        Model.CustomProfile CustomProfile { get; }

        Model.MachineProfile MachineProfile { get; }

        Boolean AutoOn { get; }
    }
}
