/*
 * Lets named command subclasses wrap an Action as a MAUI Command.
 */
using Microsoft.Maui.Controls;
using System;
using System.Windows.Input;

namespace DalbeTix.ViewModels
{
    public class CustomCommandBase : Command, ICommand
    {
        public CustomCommandBase(Action action) : base(action) { }
    }
}
