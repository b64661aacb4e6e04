using System;

namespace UserInterface.Utilities
{
    /// <summary>
    /// Names a method that the data tools may call by name (Name) with the given argument text
    /// (Arguments) when they build their model of the game data.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class ModelizerCallbackAttribute : Attribute
    {
        public string Name { get; }
        public string Arguments { get; }

        public ModelizerCallbackAttribute(string name, string arguments)
        {
            Name = name;
            Arguments = arguments;
        }
    }
}
