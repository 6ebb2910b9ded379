/// <summary>
/// Bundles an ID and a name with a callback that takes string arguments; the constructor only
/// stores the three values.
/// </summary>
public class FunctionParam
{
    public string ID;
    public string name;
    public func function;

    public delegate void func(string[] args);

    public FunctionParam(string ID_, string name_, func function_)
    {
        ID = ID_;
        name = name_;
        function = function_;
    }
}
