/*
 * Walks an assembly with reflection and writes a nested tag description of it through the Writer,
 * filling summary, returns, exceptions and parameter elements from the documentation comments in
 * m_doc. DoProcessing loads the assembly and the optional comments file, then passes each module
 * to ProcessModule. ProcessModule writes one class element per kept type and calls the four Add
 * methods, each wrapping its members in a group element and handing each member to a per-member
 * method. Every OpenTag has a matching CloseTag in the same method, which keeps the Writer's
 * indent depth balanced.
 */
using System;
using System.Reflection;
using LR.Reflection;

namespace Shell.NET.XmlRichDocument
{
	class Reader
	{
		/// <summary>
		/// The single output sink for every tag and piece of text, set once by the constructor.
		/// </summary>
		Writer                     m_writer;
		
		/// <summary>
		/// When true, only process public types.
		/// </summary>
		public bool                PublicOnly;
		/// <summary>
		/// Queried for all documentation text, whether or not DoProcessing loaded a comments file
		/// into it.
		/// </summary>
		XmlDefaultDocumentationComments m_doc = new XmlDefaultDocumentationComments();
		
		public Reader(Writer writer)
		{
			m_writer = writer;
		}
		
		//---
		public void DoProcessing(string assemblyName, string documentName)
		{
			// Loads from a file path; every type written below comes from this assembly's modules.
			Assembly  asm = Assembly.LoadFrom(assemblyName);
			
			// A null name skips loading comments, but the lookups below are still made.
			if (documentName != null)
			{
				m_doc.Load(documentName);
			}
			
			foreach (Module module in asm.GetModules())
			{
				ProcessModule(module);
			}
		}

		//---
		void ProcessModule(Module module)
		{
			m_writer.OpenTag("<module name='{0}' full-name='{1}'>",
							  module.Name,
							  module.FullyQualifiedName);

			foreach (Type type in
						module.GetTypes()
					 )
			{
				string name = type.Name;
				// Types with no name, or whose name starts with '<' or '$', never appear in the
				// output.
				if (name == null || name.Equals("") || name[0] == '<' ||
					name[0] == '$')
				{
					continue;
				}
				// IsNestedPublic admits a public nested type by its own visibility alone, whatever
				// the visibility of its enclosing type.
				if (PublicOnly && !(type.IsPublic || type.IsNestedPublic))
				{
					continue;
				}

				m_writer.OpenTag("<class name='{0}' full-name='{1}' namespace='{2}' signature='{3}'>",
								 type.Name,
								 type.FullName,
								 type.Namespace, ReflectionUtil.GetSignature(type));

				m_writer.OpenTag("<summary>");
				// The text goes in as the argument to "{0}", so braces inside documentation text
				// are not read as format items.
				m_writer.AddText("{0}", m_doc.GetClassSummary(type.FullName));
				m_writer.CloseTag("</summary>");

				// DeclaredOnly leaves out inherited members, while both visibilities and both
				// instance and static return everything else declared. The Add methods then drop
				// private constructors, fields and methods themselves.
				const BindingFlags flags =
					BindingFlags.DeclaredOnly | BindingFlags.Instance |
					BindingFlags.Static       | BindingFlags.Public |
					BindingFlags.NonPublic;

				// Groups appear in the output in this call order: constructors, fields, methods,
				// properties.
				AddConstructors(type, flags);
				AddFields      (type, flags);
				AddMethods     (type, flags);
				AddProperties  (type, flags);
				
				m_writer.CloseTag("</class>");	
			}

			m_writer.CloseTag("</module>");	
		}
		
		void AddConstructors(Type type, BindingFlags flags)
		{
			m_writer.OpenTag("<constructors>");
			foreach (ConstructorInfo ctor in
			          type.GetConstructors(flags))
			{
				if (ctor.IsPrivate)
				{
					continue;
				}
				AddConstructor(ctor);
			}
			m_writer.CloseTag("</constructors>");
		}
		
		void AddFields(Type type, BindingFlags flags)
		{
			m_writer.OpenTag("<fields>");
			foreach (FieldInfo field in type.GetFields(flags))
			{
				if (field.IsPrivate)
				{
					continue;
				}
				AddField(field);
			}
			m_writer.CloseTag("</fields>");
		}

		void AddMethods(Type type, BindingFlags flags)
		{
			m_writer.OpenTag("<methods>");
			foreach (MethodInfo method in
			          type.GetMethods(flags)
					)
			{
				// IsSpecialName also holds for event accessors and operator overloads, so those
				// are dropped as well.
				if (method.IsSpecialName)
				{
					// skip properties
					continue;
				}
				if (method.IsPrivate)
				{
					continue;
				}
				AddMethod(method);
			}
			m_writer.CloseTag("</methods>");
		}
		
		void AddProperties(Type type, BindingFlags flags)
		{			
			m_writer.OpenTag("<properties>");
			// Properties get no IsPrivate check, so private properties declared on the type are
			// listed too.
			foreach (PropertyInfo prop in
			          type.GetProperties(flags)
					)
			{
				AddProperty(prop);
			}
			m_writer.CloseTag("</properties>");
		}
				
		void AddConstructor(ConstructorInfo ctor)
		{
			// The element name is the declaring type's name rather than the constructor's
			// reflection name ".ctor".
			m_writer.OpenTag("<constructor name='{0}' signature='{1}'>",
			                 ctor.DeclaringType.Name,
			                 ReflectionUtil.GetSignature ((MethodBase)ctor));
			AddMethodParameters (ctor.GetParameters ());
			
			// Constructors don't have return types, but we might have exceptions.
			//
			m_writer.OpenTag("<exceptions>");
			m_writer.AddText("{0}", m_doc.GetMethodExceptions(ctor));
			m_writer.CloseTag("</exceptions>");
			
			m_writer.OpenTag("<summary>");
			m_writer.AddText("{0}", m_doc.GetMethodSummary(ctor));
			m_writer.CloseTag("</summary>");
			
			m_writer.CloseTag("</constructor>");
		}
		
		void AddField(FieldInfo field)
		{
			m_writer.OpenTag("<field name='{0}' signature='{1}'>",
			                 field.Name,
							 ReflectionUtil.GetSignature (field));
			
			m_writer.OpenTag("<summary>");
			// Fields are looked up by a composed key, for example "NS.Shape.Width" for field Width
			// on NS.Shape, while methods and properties are looked up by their reflection objects.
			m_writer.AddText("{0}", 
			                 m_doc.GetFieldSummary(field.DeclaringType.FullName + "."
			                 + field.Name));
			m_writer.CloseTag("</summary>");

			
			m_writer.CloseTag("</field>");
		}
		
		void AddMethod(MethodInfo method)
		{
			m_writer.OpenTag("<method name='{0}' signature='{1}'>",
							  method.Name,
							  ReflectionUtil.GetSignature ((MethodBase)method));
			AddMethodParameters(method.GetParameters());
			
			// Child order is params, returns, exceptions, summary; constructors omit returns, and
			// properties omit both params and returns.
			m_writer.OpenTag("<returns>");
			m_writer.AddText("{0}", m_doc.GetMethodReturns(method));
			m_writer.CloseTag("</returns>");

			m_writer.OpenTag("<exceptions>");
			m_writer.AddText("{0}", m_doc.GetMethodExceptions(method));
			m_writer.CloseTag("</exceptions>");

			m_writer.OpenTag("<summary>");
			m_writer.AddText("{0}", m_doc.GetMethodSummary(method));
			m_writer.CloseTag("</summary>");
			
			m_writer.CloseTag("</method>");
		}
		
		void AddProperty(PropertyInfo property)
		{
			m_writer.OpenTag("<property name='{0}' signature='{1}'>",
							  property.Name,
							  ReflectionUtil.GetSignature (property));

			m_writer.OpenTag("<exceptions>");
			m_writer.AddText("{0}", m_doc.GetPropertyExceptions(property));
			m_writer.CloseTag("</exceptions>");
			
			m_writer.OpenTag("<summary>");
			m_writer.AddText("{0}", m_doc.GetPropertySummary(property));
			m_writer.CloseTag("</summary>");

			m_writer.CloseTag("</property>");		
		}
		
		void AddMethodParameters(ParameterInfo[] parameters)
		{
			m_writer.OpenTag("<params>");
			// An empty parameter array still writes an empty params element.
			foreach (ParameterInfo param in parameters)
			{
				m_writer.OpenTag("<param name='{0}'>",
						  param.Name);
				
				m_writer.AddText("{0}", m_doc.GetParameterSummary(param));
				
				m_writer.CloseTag("</param>");
			}
			m_writer.CloseTag("</params>");
		}
		
	} // class Reader
	
} // namespace Shell.NET.XmlRichDocument
