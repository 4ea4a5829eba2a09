// Part of the GoKit stand-in: one property a tween animates, found on the target by name through reflection
// (x, y, scale, scaleX, scaleY, rotation, alpha, color, simpleSkewX, position...). Floats, Vector2s and Colors are
// all handled as lists of float components and interpolated component by component.
// A config holds the templates; each tween gets its own copy (Clone), which reads its start value when the tween
// starts and, when relative, adds the configured value to that start.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

internal sealed class GoTweenProperty
{
	private static readonly Dictionary<string, MemberInfo> memberCache = new Dictionary<string, MemberInfo>();

	private readonly string _name;
	private readonly Type _valueType;
	private readonly float[] _value;
	private readonly bool _isRelative;

	// Set when the tween starts.
	private MemberInfo _member;
	private float[] _start;
	private float[] _end;

	internal GoTweenProperty(string name, object value, bool isRelative)
	{
		_name = name;
		_valueType = value.GetType();
		_value = ToComponents(value);
		_isRelative = isRelative;
	}

	internal string name
	{
		get { return _name; }
	}

	internal GoTweenProperty Clone()
	{
		return new GoTweenProperty(_name, FromComponents(_valueType, _value), _isRelative);
	}

	// Finds the member on the target and reads the start value; the end is the configured value, or start + value
	// for a relative property.
	internal void Begin(object target)
	{
		Type type = target.GetType();
		_member = FindMember(type, _name);
		if (_member == null)
			throw new InvalidOperationException("GoKit: " + type.Name + " has no settable property '" + _name + "'");
		if (MemberType(_member) != _valueType)
			throw new InvalidOperationException("GoKit: " + type.Name + "." + _name + " is a " + MemberType(_member).Name + ", not a " + _valueType.Name);

		_start = ToComponents(GetValue(_member, target));
		_end = new float[_value.Length];
		for (int i = 0; i < _value.Length; i++)
		{
			_end[i] = _isRelative ? _start[i] + _value[i] : _value[i];
		}
	}

	// Sets the target to the point eased of the way from start to end (eased may leave 0..1 for overshooting eases).
	internal void Apply(object target, float eased)
	{
		float[] current = new float[_start.Length];
		for (int i = 0; i < current.Length; i++)
		{
			current[i] = _start[i] + (_end[i] - _start[i]) * eased;
		}
		SetValue(_member, target, FromComponents(_valueType, current));
	}

	// The most derived readable and writable property (or field) of that name, public or not.
	private static MemberInfo FindMember(Type type, string name)
	{
		string key = type.AssemblyQualifiedName + ":" + name;
		MemberInfo found;
		if (memberCache.TryGetValue(key, out found)) return found;
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (Type t = type; t != null && found == null; t = t.BaseType)
		{
			PropertyInfo p = t.GetProperty(name, flags);
			if (p != null && p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
			{
				found = p;
			}
			else
			{
				FieldInfo f = t.GetField(name, flags);
				if (f != null && !f.IsInitOnly) found = f;
			}
		}
		memberCache[key] = found;
		return found;
	}

	private static Type MemberType(MemberInfo member)
	{
		PropertyInfo p = member as PropertyInfo;
		return p != null ? p.PropertyType : ((FieldInfo)member).FieldType;
	}

	private static object GetValue(MemberInfo member, object target)
	{
		PropertyInfo p = member as PropertyInfo;
		return p != null ? p.GetValue(target, null) : ((FieldInfo)member).GetValue(target);
	}

	private static void SetValue(MemberInfo member, object target, object value)
	{
		PropertyInfo p = member as PropertyInfo;
		if (p != null) p.SetValue(target, value, null);
		else ((FieldInfo)member).SetValue(target, value);
	}

	private static float[] ToComponents(object value)
	{
		if (value is float) return new float[] { (float)value };
		if (value is Vector2)
		{
			Vector2 v = (Vector2)value;
			return new float[] { v.x, v.y };
		}
		if (value is Color)
		{
			Color c = (Color)value;
			return new float[] { c.r, c.g, c.b, c.a };
		}
		throw new InvalidOperationException("GoKit: cannot tween a value of type " + value.GetType().Name);
	}

	private static object FromComponents(Type type, float[] c)
	{
		if (type == typeof(Vector2)) return new Vector2(c[0], c[1]);
		if (type == typeof(Color)) return new Color(c[0], c[1], c[2], c[3]);
		return c[0];
	}
}
