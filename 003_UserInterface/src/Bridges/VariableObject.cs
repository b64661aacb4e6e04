/*
 * Empty abstract base whose converter attribute lets property grids expand its subclasses.
 */
using System.ComponentModel;

namespace UserInterface.Bridges
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public abstract class VariableObject
    {
        public VariableObject()
        {
        }
    }
}
