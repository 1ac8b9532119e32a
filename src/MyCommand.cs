using System;
using System.Windows.Input;

namespace TalveVio
{
    /// <summary>
    /// Routes both the action and its enable check through delegates, so one class serves every
    /// button that binds a command.
    /// </summary>
    public class MyCommand : ICommand
    {
        Action<object> _commandAction;
        Func<object, bool> _canExecuteAction;
        /// <summary>
        /// commandAction must not be null, because Execute calls it without a check;
        /// canExecuteAction may be null.
        /// </summary>
        public MyCommand(Action<object> commandAction, Func<object, bool> canExecuteAction)
        {
            _commandAction = commandAction;
            _canExecuteAction = canExecuteAction;
        }

        //Making sure to Raise event, when you run an command to chenge it's state.
        public event EventHandler CanExecuteChanged
        {
            // Forwarding to RequerySuggested lets WPF re-run CanExecute on focus and input
            // changes, so no code has to raise this event by hand.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        //A method that runs the command, if the command's button is clicked.
        public void Execute(object parameter)
        {
            //in some cases a parameter is passed from xaml to the method that controls the command so it have to be passed on.
            _commandAction(parameter);
        }
        //Returns whether the command state (fx. buttons pressable or not) from the case in _canExecuteAction and what was passed from xaml.
        public bool CanExecute(object parameter)
        {
            // A null predicate means the command is always enabled.
            return _canExecuteAction == null || _canExecuteAction(parameter);
        }
    }
}
