using System;
using System.Collections;
using System.Reflection.Emit;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using System.Text;

internal sealed class DynamicDelegateFactory
{
	private ModuleBuilder moduleBuilder;

	private Hashtable delegateTypes;

	public Module DynamicModule;

	public DynamicDelegateFactory()
	{
		Hashtable cache = new Hashtable();
		this.delegateTypes = cache;
		string name = Guid.NewGuid().ToString();
		AssemblyName assemblyName = new AssemblyName(name);
		assemblyName.Version = new Version(1, 0, 0, 0);
		Type[] defineParameters = new Type[]
		{
			typeof(AssemblyName),
			typeof(AssemblyBuilderAccess)
		};
		MethodInfo defineMethod = typeof(AssemblyBuilder).GetMethod("DefineDynamicAssembly", defineParameters);
		if (defineMethod == null)
		{
			defineMethod = typeof(AppDomain).GetMethod("DefineDynamicAssembly", defineParameters);
		}
		AssemblyBuilder assemblyBuilder = (AssemblyBuilder)defineMethod.Invoke(AppDomain.CurrentDomain, new object[]
		{
			assemblyName,
			AssemblyBuilderAccess.Run
		});
		this.moduleBuilder = assemblyBuilder.DefineDynamicModule(name);
		this.DynamicModule = this.moduleBuilder.Assembly.GetModules()[0];
	}

	internal Type GetDelegateType(lq signature, ob method)
	{
		if (signature.admy == null)
		{
			signature.admy = DynamicDelegateFactory.BuildSignatureKey(method.bqgs, method.bqgt);
		}
		Type delegateType = (Type)this.delegateTypes[signature.admy];
		bool found = delegateType != null;
		Type result;
		if (found)
		{
			result = delegateType;
		}
		else
		{
			delegateType = this.DefineDelegateType(signature.admy, method.bqgs, method.bqgt);
			this.delegateTypes[signature.admy] = delegateType;
			result = delegateType;
		}
		return result;
	}

	internal object CreateBoundDelegate(DynamicMethod method, Type delegateType)
	{
		Guid guid = Guid.NewGuid();
		string typeName = guid.ToString();
		TypeBuilder typeBuilder = this.moduleBuilder.DefineType(typeName, TypeAttributes.Public | TypeAttributes.Sealed | TypeAttributes.AutoClass, typeof(object));
		Type methodFieldType = typeof(DynamicMethod);
		Type typeFieldType = typeof(Type);
		FieldBuilder methodField = typeBuilder.DefineField(typeName.Substring(0, 4), methodFieldType, FieldAttributes.Private);
		FieldBuilder typeField = typeBuilder.DefineField(typeName.Substring(4, 4), typeFieldType, FieldAttributes.Private);
		ConstructorBuilder constructorBuilder = typeBuilder.DefineConstructor(MethodAttributes.Public | MethodAttributes.HideBySig, CallingConventions.Standard, new Type[]
		{
			typeof(DynamicMethod),
			typeof(Type)
		});
		ConstructorInfo baseConstructor = typeof(object).GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[0], null);
		ILGenerator iLGenerator = constructorBuilder.GetILGenerator();
		iLGenerator.Emit(OpCodes.Ldarg_0);
		iLGenerator.Emit(OpCodes.Call, baseConstructor);
		iLGenerator.Emit(OpCodes.Ldarg_0);
		iLGenerator.Emit(OpCodes.Ldarg_1);
		iLGenerator.Emit(OpCodes.Stfld, methodField);
		iLGenerator.Emit(OpCodes.Ldarg_0);
		iLGenerator.Emit(OpCodes.Ldarg_2);
		iLGenerator.Emit(OpCodes.Stfld, typeField);
		iLGenerator.Emit(OpCodes.Ret);
		MethodInfo createDelegateMethod = typeof(DynamicMethod).GetMethod("CreateDelegate", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[]
		{
			typeof(Type),
			typeof(object)
		}, null);
		iLGenerator = typeBuilder.DefineMethod(method.Name, MethodAttributes.Public | MethodAttributes.HideBySig, typeof(Delegate), new Type[] { typeof(object) }).GetILGenerator();
		iLGenerator.Emit(OpCodes.Ldarg_0);
		iLGenerator.Emit(OpCodes.Ldfld, methodField);
		iLGenerator.Emit(OpCodes.Ldarg_0);
		iLGenerator.Emit(OpCodes.Ldfld, typeField);
		iLGenerator.Emit(OpCodes.Ldarg_1);
		iLGenerator.Emit(OpCodes.Callvirt, createDelegateMethod);
		iLGenerator.Emit(OpCodes.Ret);
		return Activator.CreateInstance(typeBuilder.CreateType(), new object[]
		{
			method,
			delegateType
		});
	}

	private Type DefineDelegateType(string name, Type returnType, Type[] parameterTypes)
	{
		TypeBuilder typeBuilder = this.moduleBuilder.DefineType(name, TypeAttributes.Public | TypeAttributes.Sealed | TypeAttributes.AutoClass, typeof(MulticastDelegate));
		typeBuilder.DefineConstructor(MethodAttributes.Public | MethodAttributes.HideBySig | MethodAttributes.RTSpecialName, CallingConventions.Standard, new Type[]
		{
			typeof(object),
			typeof(IntPtr)
		}).SetImplementationFlags(MethodImplAttributes.CodeTypeMask);
		typeBuilder.DefineMethod("Invoke", MethodAttributes.Public | MethodAttributes.Virtual | MethodAttributes.HideBySig | MethodAttributes.NewSlot, returnType, parameterTypes).SetImplementationFlags(MethodImplAttributes.CodeTypeMask);
		return typeBuilder.CreateType();
	}

	private static string BuildSignatureKey(Type type, Type[] parameters)
	{
		bool length = parameters.Length != 0;
		string result;
		if (length)
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(type.FullName);
			stringBuilder.Append("@");
			Type[] array = parameters;
			for (int i = 0; i < array.Length; i++)
			{
				Type parameterType = array[i];
				stringBuilder.Append(parameterType.FullName);
			}
			result = stringBuilder.ToString();
		}
		else
		{
			bool flag = type == null;
			if (flag)
			{
				result = "@";
			}
			else
			{
				result = type.FullName + "@";
			}
		}
		return result;
	}
}
