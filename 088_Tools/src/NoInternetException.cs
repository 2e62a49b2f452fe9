/*
 * An exception carrying the fixed message "NoInternet".
 */
using System;

namespace Tools {
public class NoInternetException : Exception
{
    public NoInternetException() : base("NoInternet")
    {
        
    }
}
}
