/// <summary>
/// Holds the parsed version response; Loader compares only D with the running application version.
/// </summary>
public class VersionObject {
    public string P {get;set;}
    public string D {get;set;}
    public string M {get;set;}
}
