// Stand-in of the maker's template library (Ixtarex.Templates): template names, objects and the members DisplayObject implements.
using System;
using System.Collections.Generic;

namespace Ixtarex.Templates
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class TemplateIgnoreAttribute : Attribute
    {
        public TemplateIgnoreAttribute(bool ignore = true)
        {
            Ignore = ignore;
        }

        public bool Ignore { get; }
    }

    public struct TName : IEquatable<TName>
    {
        public TName(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public bool Equals(TName other)
        {
            return Name == other.Name;
        }

        public override bool Equals(object obj)
        {
            return obj is TName other && Equals(other);
        }

        public override int GetHashCode()
        {
            return Name?.GetHashCode() ?? 0;
        }

        public static implicit operator TName(string name)
        {
            return new TName(name);
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>A template: the values of named members.</summary>
    public class TObject : Dictionary<TName, object>
    {
    }

    public interface ITemplateConverter
    {
    }

    public interface ITemplatable
    {
        TObject DefaultTemplate { get; }
        TObject Template { get; set; }
        ITemplateConverter TemplateConverter { get; set; }
        string TemplateLayer { get; set; }
        IEnumerable<string> GetTemplateChildren();
        ITemplatable GetTemplateChild(string name);
        ITemplatable GetTemplateParent();
        void SetTemplateChild(string name, ITemplatable child);
    }

    public static class TemplateActivator
    {
        public static object CreateTemplate(ITemplatable target, ITemplateConverter converter)
        {
            return new TObject();
        }
    }
}
