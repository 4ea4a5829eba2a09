// Stand-in for Futile's FShader: the named shaders a sprite, label or particle system can be drawn with.
// There is no renderer, so a shader is only its name, kept on the node it is given to.
using System;

public class FShader
{
	public static readonly FShader Basic = new FShader("Basic");
	public static readonly FShader Additive = new FShader("Additive");
	public static readonly FShader AdditiveColor = new FShader("AdditiveColor");
	public static readonly FShader AdditiveOld = new FShader("AdditiveOld");
	public static readonly FShader ETC1PlusAlpha = new FShader("ETC1PlusAlpha");

	internal readonly string name;

	private FShader(string name)
	{
		this.name = name;
	}
}
