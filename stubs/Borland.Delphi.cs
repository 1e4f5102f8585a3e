// Stand-in for the Delphi for .NET runtime assembly (Borland.Delphi), which cannot be had here.
// It holds only what the project calls: the unit attributes, the runtime unit, the metaclass base
// TClass and the TObject helpers, which work by reflection on the class a metaclass stands for.
using System;
using System.Reflection;

namespace Borland.Delphi {
	[AttributeUsage(AttributeTargets.Class)]
	public class TUnitNameAttribute : Attribute {
		public readonly string UnitName;

		public TUnitNameAttribute(string UnitName) {
			this.UnitName = UnitName;
		}
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class TMethodAttribute : Attribute {
		public readonly uint Flags;

		public TMethodAttribute(uint Flags) {
			this.Flags = Flags;
		}
	}

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
	public class TAliasTypeAttribute : Attribute {
		public readonly Type AliasType;

		public TAliasTypeAttribute(Type AliasType) {
			this.AliasType = AliasType;
		}
	}

	public class TAliasTypeBase {
	}
}

namespace Borland.Delphi.System {
	// The runtime unit; every project unit runs its class constructor first. It has no
	// initialization of its own here.
	public class Unit {
	}

	// A metaclass: an instance stands for the class whose type handle it holds.
	public class TClass {
		protected RuntimeTypeHandle FInstanceTypeHandle;

		public TClass() {
		}

		internal TClass(Type InstanceType) {
			FInstanceTypeHandle = InstanceType.TypeHandle;
		}

		internal Type InstanceType {
			get { return Type.GetTypeFromHandle(FInstanceTypeHandle); }
		}
	}

	public static class TObjectHelper {
		const BindingFlags AllMembers = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

		public static void Free(object Self) {
			IDisposable Disposable = Self as IDisposable;
			if (Disposable != null) Disposable.Dispose();
		}

		// The metaclass of a class is the TClass descendant nested in it; a class that declares
		// none gets a plain TClass for its type.
		static TClass MetaClassOf(Type InstanceType) {
			foreach (Type Nested in InstanceType.GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic)) {
				if (typeof(TClass).IsAssignableFrom(Nested)) return (TClass)Activator.CreateInstance(Nested, true);
			}
			return new TClass(InstanceType);
		}

		public static TClass ClassType(object Self) {
			return MetaClassOf(Self.GetType());
		}

		public static Type ClassInfo(TClass Self) {
			return Self.InstanceType;
		}

		public static string ClassName(TClass Self) {
			return Self.InstanceType.Name;
		}

		public static bool ClassNameIs(TClass Self, string Name) {
			return string.Equals(ClassName(Self), Name, StringComparison.OrdinalIgnoreCase);
		}

		public static TClass ClassParent(TClass Self) {
			Type Parent = Self.InstanceType.BaseType;
			return Parent == null ? null : MetaClassOf(Parent);
		}

		public static bool InheritsFrom(TClass Self, TClass AClass) {
			return AClass != null && AClass.InstanceType.IsAssignableFrom(Self.InstanceType);
		}

		public static MemberInfo MethodAddress(TClass Self, string AName) {
			foreach (MethodInfo Method in Self.InstanceType.GetMethods(AllMembers)) {
				if (string.Equals(Method.Name, AName, StringComparison.OrdinalIgnoreCase)) return Method;
			}
			return null;
		}

		public static string MethodName(TClass Self, MemberInfo ACode) {
			if (ACode == null || !ACode.DeclaringType.IsAssignableFrom(Self.InstanceType)) return "";
			return ACode.Name;
		}

		public static object FieldAddress(object Self, string AName) {
			return Self.GetType().GetField(AName, AllMembers | BindingFlags.IgnoreCase);
		}

		// Hands the message to the instance method that takes the message's type by reference,
		// if the object has one.
		public static void Dispatch(object Self, ref object Message) {
			if (Message == null) return;
			Type ByRef = Message.GetType().MakeByRefType();
			foreach (MethodInfo Method in Self.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)) {
				ParameterInfo[] Params = Method.GetParameters();
				if (Params.Length == 1 && Params[0].ParameterType == ByRef) {
					object[] Args = { Message };
					Method.Invoke(Self, Args);
					Message = Args[0];
					return;
				}
			}
		}
	}
}
