using System;
using System.IO;

using Mono.Cecil;

using ICSharpCode.Decompiler;
using ICSharpCode.Decompiler.Ast;

public class Decompiler
{
	public static void Main(string[] args)
	{
		if (args.Length != 2) {
			Console.Error.WriteLine("Decompiler <Library> <Output>");
			Environment.Exit(1);
        }

		try
		{	
    		string library =  args[0];
    		string output = args[1];

    		DefaultAssemblyResolver resolver = new DefaultAssemblyResolver();
    		// For "a/b/lib.dll" this gives "a", so every directory directly under "a" is searched
    		// for referenced assemblies.
    		var path = Path.GetDirectoryName(Path.GetDirectoryName(library));
    		foreach(string s in Directory.GetDirectories(path)) {
    			resolver.AddSearchDirectory(s);
	    	}

    		AssemblyDefinition assembly = AssemblyDefinition.ReadAssembly(library, new ReaderParameters { AssemblyResolver = resolver });
    		ModuleDefinition module = assembly.MainModule;
    		foreach(TypeDefinition type in module.Types)
    		{
        		// Skips the "<Module>" type and any type AstBuilder reports as hidden.
        		if (type.Name != "<Module>" && !AstBuilder.MemberIsHidden(type, null))
        		{
            		string folder = getNamespaceFolder(type.Namespace);
	        		string file = getTypeFile(type.Name) + ".cs";
	        		// A global-namespace type has an empty folder and is written directly under
	        		// output.
	        		if (!string.IsNullOrEmpty(folder)) {
	        			Directory.CreateDirectory(Path.Combine(output, folder));
	        			file = Path.Combine(folder, file);
	        		}
            		
	                using (StreamWriter writer = new StreamWriter(Path.Combine(output, file)))
	                {
	                	// A new builder per type keeps each file limited to that one type.
	                	AstBuilder astBuilder = new AstBuilder(new DecompilerContext(module));
	                    astBuilder.AddType(type);
	                    astBuilder.RunTransformations();
	                    astBuilder.GenerateCode(new PlainTextOutput(writer));
	                }
	            }
	        }
	    } 
	    catch (Exception e)
	    {
            Console.Error.WriteLine(e.Message);
            Environment.Exit(1);
	    }
	}
	
	/// <summary>
	/// Dots are valid file name characters, so "A.B" becomes one folder named "A.B", not nested
	/// folders; null passes through unchanged.
	/// </summary>
	private static string getNamespaceFolder(string name)
	{
		if (name != null) {
			name = name.Trim();
	    	char[] invalids = Path.GetInvalidFileNameChars();
		    for (int i = 0; i < invalids.Length; i++)
		    {
	        	name = name.Replace(invalids[i], '-');
    		}
	    }		
		return name;	
	}
	
	private static string getTypeFile(string name)
	{
		if (name != null) {
			int i = name.IndexOf(':');
			if (i > 0) name = name.Substring(0, i);
			// A generic name such as "List`1" becomes "List", but a backtick at index 0 is kept
			// because the check needs i > 0.
			i = name.IndexOf('`');
			if (i > 0) name = name.Substring(0, i);
			name = name.Trim();
	    	char[] invalids = Path.GetInvalidFileNameChars();
		    for (int k = 0; k < invalids.Length; k++)
		    {
	        	name = name.Replace(invalids[k], '-');
    		}
	    }		
		return name;	
	}
}
