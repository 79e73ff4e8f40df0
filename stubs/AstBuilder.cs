// Stand-in for the old AST API of ICSharpCode.Decompiler (AstBuilder, DecompilerContext), which no
// registry serves any more: only the members that src/Decompiler.cs calls, handing the real work
// on to CSharpDecompiler of ICSharpCode.Decompiler 11.
using System.Collections.Generic;
using System.Reflection.Metadata.Ecma335;

using Mono.Cecil;

using ICSharpCode.Decompiler.CSharp;
using ICSharpCode.Decompiler.Metadata;

namespace ICSharpCode.Decompiler
{
	public class DecompilerContext
	{
		public readonly CSharpDecompiler Decompiler;

		public DecompilerContext(ModuleDefinition module)
		{
			var file = new PEFile(module.FileName);
			var resolver = new UniversalAssemblyResolver(module.FileName, false, file.DetectTargetFrameworkId());
			foreach (string s in ((DefaultAssemblyResolver)module.AssemblyResolver).GetSearchDirectories()) {
				resolver.AddSearchDirectory(s);
			}
			Decompiler = new CSharpDecompiler(file, resolver, new DecompilerSettings());
		}
	}
}

namespace ICSharpCode.Decompiler.Ast
{
	public class AstBuilder
	{
		private DecompilerContext context;
		private List<System.Reflection.Metadata.TypeDefinitionHandle> types = new List<System.Reflection.Metadata.TypeDefinitionHandle>();
		private string code;

		public AstBuilder(DecompilerContext context)
		{
			this.context = context;
		}

		public static bool MemberIsHidden(MemberReference member, DecompilerSettings settings)
		{
			using (var file = new PEFile(member.Module.FileName)) {
				return CSharpDecompiler.MemberIsHidden(file, MetadataTokens.EntityHandle(member.MetadataToken.ToInt32()), settings ?? new DecompilerSettings());
			}
		}

		public void AddType(TypeDefinition type)
		{
			types.Add(MetadataTokens.TypeDefinitionHandle((int)type.MetadataToken.RID));
		}

		public void RunTransformations()
		{
			code = context.Decompiler.DecompileTypesAsString(types);
		}

		public void GenerateCode(ITextOutput output)
		{
			// Output exists only after RunTransformations in this stub; the old AstBuilder built
			// the code already in AddType.
			output.Write(code);
		}
	}
}
