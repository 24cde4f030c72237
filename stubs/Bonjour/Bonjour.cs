// Stand-in for the native cipher library Bonjour (gss: the login session, r: the packets); plain: bytes pass unchanged.
using System;

public static class Bonjour
{
    public static int gss(byte[] input, int length, byte[] output)
    {
        Array.Copy(input, output, length);
        return length;
    }

    public static void r(byte[] input, int length, byte[] output)
    {
        Array.Copy(input, output, length);
    }
}
