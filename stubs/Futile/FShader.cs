// Stand-in for Futile's FShader: the named shaders a sprite, label or particle system can be drawn with.
// There is no renderer, so a shader is only a marker, kept on the node it is given to.
using System;

public class FShader
{
	public static readonly FShader Basic = new FShader();
	public static readonly FShader Additive = new FShader();
	public static readonly FShader AdditiveColor = new FShader();
	public static readonly FShader AdditiveOld = new FShader();
	public static readonly FShader ETC1PlusAlpha = new FShader();

	private FShader()
	{
	}
}
