using System;

/// <summary>
/// uLua's generated list of the wraps to bind.
/// </summary>
public static class LuaBinder
{
    public static void Bind(IntPtr L)
    {
        Battle_OnceDataWrap.Register(L);
    }
}
