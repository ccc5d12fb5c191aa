// Stand-in for the publisher's ad SDK: there is no ad network here, so a request is printed and no ad
// is shown. symbol is the store channel ("OPPO", "VIVO"), set by the host from its start arguments.
using System;

public class SDKManager
{
    static SDKManager instance;
    public string symbol;

    public static SDKManager GetInstance() => instance ??= new SDKManager();

    public void AdShowRequest_Unity(int type, int id, string text, Action callback)
    {
        Console.WriteLine($"AdShowRequest {type} / {id} \"{text}\"");
    }
}
