// Stand-in for Futile's FutileException: the exception Futile (and the game) throw for misuse.
using System;

public class FutileException : Exception
{
	public FutileException(string message) : base(message)
	{
	}
}
