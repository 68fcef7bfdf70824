/*
 * Holds an integer x/y pair that serializes in the Unity inspector, with copying, value comparison
 * and string concatenation; zero builds a new instance on each call, so callers may change it
 * freely.
 */
using System;
using UnityEngine;

[Serializable]
public class IVector2
{
	public int x;
	public int y;
	
	public IVector2(int x, int y)
	{
		this.x = x;
		this.y = y;
	}
	
	public IVector2()
	{
		x = 0;
		y = 0;
	}

    public static IVector2 zero
    {
        get
        {
            return new IVector2(0,0);
        }
    }

    public IVector2 Clone()
    {
        return new IVector2(x, y);
    }

    public bool Equals(IVector2 iv)
    {
        return (this.x == iv.x) && (this.y == iv.y);
    }

    /// <summary>
    /// Appends the pair to a string, so "pos" + new IVector2(3,4) gives "pos(3,4)".
    /// </summary>
    public static string operator + (string s, IVector2 v)
    {
        return string.Format("{0}({1},{2})", s, v.x, v.y);
    }
}
