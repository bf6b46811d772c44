/// <summary>Marks a component that offers its own editor inspector tools (nothing is needed at run time).</summary>
public interface CustomInspectorHelper
{
}
