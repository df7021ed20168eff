/*
 * Loads the member elements of a compiler documentation XML file into a dictionary keyed by their
 * name attribute. It then answers lookups by building the same ID string from reflection objects,
 * using Id and TypeId. Inner returns an element's trimmed inner XML, and Exceptions returns the
 * raw exception elements joined together. A lookup that finds no entry, including before any Load,
 * returns "" rather than null.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Linq;

namespace LR.Reflection
{
	/// <summary>
	/// The doc comments of an XML documentation file written by the C# compiler, looked up by the
	/// compiler's documentation ID of each type and member. Every lookup that finds nothing
	/// returns "".
	/// </summary>
	public class XmlDefaultDocumentationComments
	{
		/// <summary>
		/// Maps documentation IDs such as "T:Fixture.Shape" to their member elements.
		/// </summary>
		Dictionary<string, XElement> m_members = new Dictionary<string, XElement>();

		//---
		public void Load(string fileName)
		{
			// An empty name means no documentation file was given, so every lookup keeps returning
			// "".
			if (fileName == "")
			{
				return;
			}
			foreach (XElement member in XDocument.Load(fileName).Descendants("member"))
			{
				// Assigns through the indexer, so a repeated name, even from a later Load,
				// replaces the earlier entry instead of throwing.
				m_members[(string)member.Attribute("name")] = member;
			}
		}

		//---
		public string GetClassSummary(string fullName)
		{
			// Reflection separates nested types with '+', while IDs use '.', so
			// "Fixture.Shape+Part" is looked up as "T:Fixture.Shape.Part".
			return Inner(Find("T:" + fullName.Replace('+', '.'))?.Element("summary"));
		}

		//---
		public string GetFieldSummary(string name)
		{
			return Inner(Find("F:" + name.Replace('+', '.'))?.Element("summary"));
		}

		//---
		public string GetMethodSummary(MethodBase method)
		{
			return Inner(Find(method)?.Element("summary"));
		}

		//---
		public string GetMethodReturns(MethodInfo method)
		{
			// Takes only MethodInfo because constructors have no return value to document.
			return Inner(Find(method)?.Element("returns"));
		}

		//---
		public string GetMethodExceptions(MethodBase method)
		{
			return Exceptions(Find(method));
		}

		//---
		public string GetPropertyExceptions(PropertyInfo property)
		{
			return Exceptions(Find(property));
		}

		//---
		public string GetPropertySummary(PropertyInfo property)
		{
			return Inner(Find(property)?.Element("summary"));
		}

		//---
		public string GetParameterSummary(ParameterInfo param)
		{
			MethodBase method = (MethodBase)param.Member;
			XElement member = Find(method);
			if (member == null)
			{
				return "";
			}
			foreach (XElement element in member.Elements("param"))
			{
				// The first param element whose name matches is the one returned.
				if ((string)element.Attribute("name") == param.Name)
				{
					return Inner(element);
				}
			}
			return "";
		}

		//---
		XElement Find(string id)
		{
			XElement member;
			// On a miss, member is left null, and callers turn that into "" through ?. and Inner.
			m_members.TryGetValue(id, out member);
			return member;
		}

		//---
		XElement Find(MethodBase method)
		{
			return Find(Id('M', method, method.GetParameters()));
		}

		//---
		XElement Find(PropertyInfo property)
		{
			return Find(Id('P', property, property.GetIndexParameters()));
		}

		//---
		static string Inner(XElement element)
		{
			// Joining the nodes keeps child markup, such as see elements, as XML text.
			return element == null ? "" : string.Concat(element.Nodes()).Trim();
		}

		//---
		static string Exceptions(XElement member)
		{
			// Keeps the whole elements with their cref attributes, for example <exception
			// cref="T:System.ArgumentException">when by is negative</exception>.
			return member == null ? "" : string.Concat(member.Elements("exception"));
		}

		//---
		/// <summary>
		/// The documentation ID of a member, for example "M:Ns.Outer.Inner.Swap(System.Int32@,System.String[])";
		/// a constructor's ".ctor" becomes "#ctor".
		/// </summary>
		static string Id(char prefix, MemberInfo member, ParameterInfo[] parameters)
		{
			// Replacing '.' with '#' also covers explicit interface implementations, whose names
			// contain dots.
			string id = prefix + ":" + member.DeclaringType.FullName.Replace('+', '.') + "." +
			            member.Name.Replace('.', '#');
			MethodBase method = member as MethodBase;
			if (method != null && method.IsGenericMethod)
			{
				// A generic method gets "``" and its arity, so a method with two type parameters
				// ends in "``2".
				id += "``" + method.GetGenericArguments().Length;
			}
			// A method with no parameters gets no parentheses, giving "M:Fixture.Shape.#ctor",
			// while Grow(ref int) gives "M:Fixture.Shape.Grow(System.Int32@)".
			if (parameters.Length > 0)
			{
				id += "(" + string.Join(",", Array.ConvertAll(parameters, param => TypeId(param.ParameterType))) + ")";
			}
			return id;
		}

		//---
		static string TypeId(Type type)
		{
			if (type.IsByRef)
			{
				return TypeId(type.GetElementType()) + "@";
			}
			if (type.IsArray)
			{
				return TypeId(type.GetElementType()) + "[]";
			}
			if (type.IsGenericParameter)
			{
				// A method's type parameter is written as "``0" and a type's as "`0", numbered by
				// position.
				return (type.DeclaringMethod != null ? "``" : "`") + type.GenericParameterPosition;
			}
			if (!type.IsGenericType)
			{
				return type.FullName.Replace('+', '.');
			}
			string name = type.GetGenericTypeDefinition().FullName;
			// Drops the arity and lists the arguments in braces, so List<int> becomes
			// "System.Collections.Generic.List{System.Int32}".
			return name.Substring(0, name.IndexOf('`')).Replace('+', '.') + "{" +
			       string.Join(",", Array.ConvertAll(type.GetGenericArguments(), TypeId)) + "}";
		}

	} // class XmlDefaultDocumentationComments

} // namespace LR.Reflection
