using System;
using System.Reflection;
using System.Reflection.Emit;

internal class DelegateBinder
{
	private const int TypeTokenKey = 1019767849;

	private const int MethodTokenKey = 173189401;

	private const int ConstructorTokenKey = 922893042;

	private const int FieldTokenKey = 775853082;

	private static ModuleHandle moduleHandle;

	static DelegateBinder()
	{
		DelegateBinder.moduleHandle = typeof(DelegateBinder).Assembly.ManifestModule.ModuleHandle;
	}

	public static void BindFieldMethod(int typeToken, int methodToken, int fieldToken)
	{
		RuntimeTypeHandle typeHandle = DelegateBinder.moduleHandle.ResolveTypeHandle(typeToken ^ DelegateBinder.TypeTokenKey);
		RuntimeMethodHandle methodHandle = DelegateBinder.moduleHandle.ResolveMethodHandle(methodToken ^ DelegateBinder.MethodTokenKey);
		System.Reflection.FieldInfo fieldFromHandle = FieldInfo.GetFieldFromHandle(DelegateBinder.moduleHandle.ResolveFieldHandle(fieldToken ^ DelegateBinder.FieldTokenKey));
		Type typeFromHandle = Type.GetTypeFromHandle(typeHandle);
		MethodInfo method = (MethodInfo)MethodBase.GetMethodFromHandle(methodHandle);
		DelegateBinder.BindMethod(fieldFromHandle, typeFromHandle, method);
	}

	public static void BindFieldMethodWithType(int typeToken, int methodToken, int declaringTypeToken, int fieldToken)
	{
		RuntimeTypeHandle typeHandle = DelegateBinder.moduleHandle.ResolveTypeHandle(typeToken ^ DelegateBinder.TypeTokenKey);
		System.Reflection.FieldInfo fieldFromHandle = FieldInfo.GetFieldFromHandle(DelegateBinder.moduleHandle.ResolveFieldHandle(fieldToken ^ DelegateBinder.FieldTokenKey));
		Type typeFromHandle = Type.GetTypeFromHandle(typeHandle);
		MethodInfo method = (MethodInfo)MethodBase.GetMethodFromHandle(DelegateBinder.moduleHandle.ResolveMethodHandle(methodToken ^ DelegateBinder.MethodTokenKey), DelegateBinder.moduleHandle.ResolveTypeHandle(declaringTypeToken ^ DelegateBinder.TypeTokenKey));
		DelegateBinder.BindMethod(fieldFromHandle, typeFromHandle, method);
	}

	public static void BindFieldConstructor(int typeToken, int constructorToken, int fieldToken)
	{
		RuntimeTypeHandle typeHandle = DelegateBinder.moduleHandle.ResolveTypeHandle(typeToken ^ DelegateBinder.TypeTokenKey);
		RuntimeMethodHandle methodHandle = DelegateBinder.moduleHandle.ResolveMethodHandle(constructorToken ^ DelegateBinder.ConstructorTokenKey);
		System.Reflection.FieldInfo fieldFromHandle = FieldInfo.GetFieldFromHandle(DelegateBinder.moduleHandle.ResolveFieldHandle(fieldToken ^ DelegateBinder.FieldTokenKey));
		Type typeFromHandle = Type.GetTypeFromHandle(typeHandle);
		ConstructorInfo constructor = (ConstructorInfo)MethodBase.GetMethodFromHandle(methodHandle);
		DelegateBinder.BindConstructor(fieldFromHandle, typeFromHandle, constructor);
	}

	public static void BindFieldConstructorWithType(int typeToken, int constructorToken, int declaringTypeToken, int fieldToken)
	{
		RuntimeTypeHandle typeHandle = DelegateBinder.moduleHandle.ResolveTypeHandle(typeToken ^ DelegateBinder.TypeTokenKey);
		System.Reflection.FieldInfo fieldFromHandle = FieldInfo.GetFieldFromHandle(DelegateBinder.moduleHandle.ResolveFieldHandle(fieldToken ^ DelegateBinder.FieldTokenKey));
		Type typeFromHandle = Type.GetTypeFromHandle(typeHandle);
		ConstructorInfo constructor = (ConstructorInfo)MethodBase.GetMethodFromHandle(DelegateBinder.moduleHandle.ResolveMethodHandle(constructorToken ^ DelegateBinder.ConstructorTokenKey), DelegateBinder.moduleHandle.ResolveTypeHandle(declaringTypeToken ^ DelegateBinder.TypeTokenKey));
		DelegateBinder.BindConstructor(fieldFromHandle, typeFromHandle, constructor);
	}

	private static void BindMethod(System.Reflection.FieldInfo field, Type delegateType, MethodInfo method)
	{
		bool isStatic = method.IsStatic;
		if (isStatic)
		{
			field.SetValue(null, Delegate.CreateDelegate(field.FieldType, method));
		}
		else
		{
			ParameterInfo[] parameters = method.GetParameters();
			int num = parameters.Length + 1;
			Type[] array = new Type[num];
			array[0] = ((method.DeclaringType.IsValueType ? true : false) ? method.DeclaringType.MakeByRefType() : typeof(object));
			for (int i = 1; i < num; i++)
			{
				array[i] = parameters[i - 1].ParameterType;
			}
			DynamicMethod dynamicMethod = new DynamicMethod(string.Empty, method.ReturnType, array, delegateType, true);
			ILGenerator iLGenerator = dynamicMethod.GetILGenerator();
			iLGenerator.Emit(OpCodes.Ldarg_0);
			DelegateBinder.EmitLoadArguments(iLGenerator, 1, num);
			iLGenerator.Emit((!field.IsAssembly) ? OpCodes.Call : OpCodes.Callvirt, method);
			iLGenerator.Emit(OpCodes.Ret);
			field.SetValue(null, dynamicMethod.CreateDelegate(delegateType));
		}
	}

	private static void BindConstructor(System.Reflection.FieldInfo field, Type delegateType, ConstructorInfo constructor)
	{
		ParameterInfo[] parameters = constructor.GetParameters();
		int num = parameters.Length;
		Type[] array = new Type[num];
		for (int i = 0; i < num; i++)
		{
			array[i] = parameters[i].ParameterType;
		}
		DynamicMethod dynamicMethod = new DynamicMethod(string.Empty, constructor.DeclaringType, array, delegateType, true);
		ILGenerator iLGenerator = dynamicMethod.GetILGenerator();
		DelegateBinder.EmitLoadArguments(iLGenerator, 0, num);
		iLGenerator.Emit(OpCodes.Newobj, constructor);
		iLGenerator.Emit(OpCodes.Ret);
		field.SetValue(null, dynamicMethod.CreateDelegate(delegateType));
	}

	private static void EmitLoadArguments(ILGenerator generator, int start, int end)
	{
		for (int i = start; i < end; i++)
		{
			switch (i)
			{
			case 0:
				generator.Emit(OpCodes.Ldarg_0);
				break;
			case 1:
				generator.Emit(OpCodes.Ldarg_1);
				break;
			case 2:
				generator.Emit(OpCodes.Ldarg_2);
				break;
			case 3:
				generator.Emit(OpCodes.Ldarg_3);
				break;
			default:
				generator.Emit(OpCodes.Ldarg_S, (byte)i);
				break;
			}
		}
	}
}
