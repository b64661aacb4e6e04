// Stand-in of the maker's aspect library: the names woven code writes as "Aspects.X" outside the Ixtarex namespaces.
public static class Aspects
{
    public const string IFastAccess = "IFastAccess";
    public const string FastAccessDispatcher = "FastAccessDispatcher";

    [System.AttributeUsage(System.AttributeTargets.All)]
    public class FastAccessAttribute : System.Attribute
    {
    }

    public static class Generation
    {
        [System.AttributeUsage(System.AttributeTargets.All)]
        public class FastAccessMappingAttribute : System.Attribute
        {
        }
    }
}
