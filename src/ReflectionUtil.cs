/*
 * Turns reflection metadata for a type, method or constructor, field or property into a one-line
 * C#-like declaration. The access keyword comes from one of two tables indexed by the masked
 * attribute bits. The other modifiers come from flags such as IsAbstract, NewSlot and IsInitOnly.
 * Types are written with Type.Name, so void shows as "Void" and a generic type keeps its arity
 * suffix, for example "List`1".
 */
using System;
using System.Reflection;

namespace LR.Reflection
{
	/// <summary>
	/// Writes C#-style declarations of types and members on one line, with reflection's own type
	/// names, so that they never hold a quote, an angle bracket or an ampersand.
	/// </summary>
	public static class ReflectionUtil
	{
		// Indexed by TypeAttributes.VisibilityMask and by MethodAttributes.MemberAccessMask (the
		// same values as FieldAttributes.FieldAccessMask).
		static readonly string[] s_typeAccess   = { "internal", "public", "public", "private", "protected",
		                                            "internal", "private protected", "protected internal" };
		/// <summary>
		/// For example, Public is 6 and gives "public", while FamANDAssem is 2 and gives "private
		/// protected".
		/// </summary>
		static readonly string[] s_memberAccess = { "private", "private", "private protected", "internal",
		                                            "protected", "protected internal", "public" };

		//---
		public static string GetSignature(Type type)
		{
			// Interfaces are tested first, and enums before value types, because every enum is
			// also a value type.
			string kind = type.IsInterface ? "interface " : type.IsEnum ? "enum " : type.IsValueType ? "struct " : "class ";
			if (kind == "class ")
			{
				// A static class is marked both abstract and sealed in metadata, which is how it
				// is recognised here.
				kind = (type.IsAbstract && type.IsSealed ? "static " : type.IsAbstract ? "abstract " :
				        type.IsSealed ? "sealed " : "") + kind;
			}
			Type baseType = type.BaseType;
			// Implicit bases are left out, so Shape gives "public class Shape" rather than "... :
			// Object"; an interface has no base type at all.
			bool plain = baseType == null || baseType == typeof(object) || baseType == typeof(ValueType) ||
			             baseType == typeof(Enum);
			// Name drops the namespace and any enclosing type, so a nested Shape+Part shows only
			// as "Part".
			return s_typeAccess[(int)(type.Attributes & TypeAttributes.VisibilityMask)] + " " + kind +
			       type.Name + (plain ? "" : " : " + baseType.Name);
		}

		//---
		public static string GetSignature(MethodBase method)
		{
			string text = Access((int)(method.Attributes & MethodAttributes.MemberAccessMask), method.IsStatic);
			if (method.IsAbstract)
			{
				text += "abstract ";
			}
			else if (method.IsVirtual)
			{
				// A virtual method without NewSlot takes over a base slot and so shows as
				// "override". A NewSlot method that is also final shows no keyword, as with an
				// implicit interface implementation.
				text += (method.Attributes & MethodAttributes.NewSlot) == 0 ? "override " :
				        method.IsFinal ? "" : "virtual ";
			}
			// A constructor is not a MethodInfo, so it gets no return type, giving "public
			// Shape()".
			MethodInfo info = method as MethodInfo;
			if (info != null)
			{
				text += info.ReturnType.Name + " ";
			}
			// A constructor's Name is ".ctor", so the declaring type's name is written instead.
			return text + (method.IsConstructor ? method.DeclaringType.Name : method.Name) + "(" +
			       string.Join(", ", Array.ConvertAll(method.GetParameters(), Parameter)) + ")";
		}

		//---
		public static string GetSignature(FieldInfo field)
		{
			int access = (int)(field.Attributes & FieldAttributes.FieldAccessMask);
			// Constants are static in metadata, so this branch skips Access to avoid writing
			// "static const".
			string text = field.IsLiteral ? s_memberAccess[access] + " const " :
			              Access(access, field.IsStatic) + (field.IsInitOnly ? "readonly " : "");
			return text + field.FieldType.Name + " " + field.Name;
		}

		//---
		public static string GetSignature(PropertyInfo property)
		{
			// Passing true includes non-public accessors. The getter's access is shown when there
			// is one, otherwise the setter's.
			MethodInfo getter = property.GetGetMethod(true), setter = property.GetSetMethod(true);
			MethodInfo method = getter ?? setter;
			return Access((int)(method.Attributes & MethodAttributes.MemberAccessMask), method.IsStatic) +
			       property.PropertyType.Name + " " + property.Name + " {" + (getter != null ? " get;" : "") +
			       (setter != null ? " set;" : "") + " }";
		}

		//---
		static string Access(int access, bool isStatic)
		{
			// For example, (6, true) gives "public static ", and the trailing space lets the next
			// word follow directly.
			return s_memberAccess[access] + (isStatic ? " static " : " ");
		}

		//---
		static string Parameter(ParameterInfo param)
		{
			Type type = param.ParameterType;
			if (!type.IsByRef)
			{
				return type.Name + " " + param.Name;
			}
			// A ref or out parameter has a by-ref type such as Int32&, and taking its element type
			// removes the '&', giving "ref Int32 counter".
			return (param.IsOut ? "out " : "ref ") + type.GetElementType().Name + " " + param.Name;
		}

	} // class ReflectionUtil

} // namespace LR.Reflection
