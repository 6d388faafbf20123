// Stand-in for Mono.Android's Android.Runtime.JNIEnv: the JNI calls that bindings make. There is no Java VM
// here. A handle is an id in an in-process object table; it stands for one .NET object (the "Java object")
// and, once wrapped, for its managed peer, so GetObject hands back what was handed in. A Java class is known
// when a Java-side stand-in in this assembly implements it ([JavaClass]), when a managed type declares it
// with [Register], or when it is one of the few java.lang/java.util classes below. A call reaches managed
// code when the object's managed peer implements the method itself (through the member's connector, as the
// Java callable wrapper would); otherwise the Java-side stand-in; a class or method that neither provides
// fails with Java.Lang.NoClassDefFoundError or NoSuchMethodError.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace Android.Runtime
{
	public static class JNIEnv
	{
		sealed class Ref
		{
			public object Target;
			public IJavaObject Peer;
			public JavaClass Class;
			public int Count;
		}

		sealed class JavaClass
		{
			public string Name;
			public JavaClass Super;
			public readonly List<JavaClass> Interfaces = new List<JavaClass>();
			public bool IsInterface;
			public bool Missing;
			public Type Implementation;
			public List<Type> Bindings = new List<Type>();
			public Type Managed;
			public IntPtr Handle;
		}

		sealed class JavaMember
		{
			public JavaClass Class;
			public string Name;
			public string Signature;
			public bool IsStatic;
			public MemberInfo Field;
		}

		const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;

		static readonly object gate = new object();
		static readonly Dictionary<IntPtr, Ref> refs = new Dictionary<IntPtr, Ref>();
		static readonly Dictionary<object, IntPtr> handles = new Dictionary<object, IntPtr>(ReferenceEqualityComparer.Instance);
		static readonly Dictionary<string, JavaClass> classes = new Dictionary<string, JavaClass>(StringComparer.Ordinal);
		static readonly Dictionary<Type, JavaClass> managedClasses = new Dictionary<Type, JavaClass>();
		static readonly Dictionary<string, List<Type>> registered = new Dictionary<string, List<Type>>(StringComparer.Ordinal);
		static readonly Dictionary<string, Type> implementations = new Dictionary<string, Type>(StringComparer.Ordinal);
		static readonly HashSet<Assembly> scanned = new HashSet<Assembly>();
		static readonly Dictionary<(JavaClass, string, string, bool), IntPtr> memberIds = new Dictionary<(JavaClass, string, string, bool), IntPtr>();
		static readonly Dictionary<(Type, string, string), (MethodInfo, RegisterAttribute)> managedImpls = new Dictionary<(Type, string, string), (MethodInfo, RegisterAttribute)>();
		static readonly Dictionary<string, Delegate> connectors = new Dictionary<string, Delegate>(StringComparer.Ordinal);

		// The JNIEnv* that n_* callbacks receive; only passed through.
		public static IntPtr Handle { get; } = new IntPtr(1);

		// Object table

		static IntPtr Add(object target, IJavaObject peer, JavaClass klass)
		{
			var h = Java.Lang.Object.NewHandle();
			refs[h] = new Ref { Target = target, Peer = peer, Class = klass };
			if (target != null)
				handles[target] = h;
			return h;
		}

		static Ref RefOf(IntPtr handle)
		{
			lock (gate) {
				if (refs.TryGetValue(handle, out var r))
					return r;
			}
			if (handle == IntPtr.Zero)
				throw new ArgumentNullException(nameof(handle), "JNI call on a null object reference");
			throw new ArgumentException("0x" + handle.ToString("x") + " is not a live JNI reference", nameof(handle));
		}

		internal static IntPtr HandleOf(IJavaObject value)
		{
			if (value == null)
				return IntPtr.Zero;
			if (!(value is Java.Lang.Object jo))
				return value.Handle;
			lock (gate) {
				if (jo.Handle == IntPtr.Zero || !refs.ContainsKey(jo.Handle))
					return jo.AttachHandle();
			}
			// A peer made with the handle of an instance it started itself (StartCreateInstance, then
			// the base constructor) is recorded the first time it is passed on.
			lock (gate) {
				if (refs.TryGetValue(jo.Handle, out var r) && r.Target == null) {
					r.Target = r.Peer = jo;
					handles[jo] = jo.Handle;
				}
			}
			return jo.Handle;
		}

		// Called by Java.Lang.Object for an instance that reaches JNI before it has a handle: the object is
		// its own Java object, as for a managed type that Java only sees through its callable wrapper.
		internal static IntPtr Register(Java.Lang.Object value)
		{
			lock (gate) {
				if (handles.TryGetValue(value, out var h))
					return h;
				if (value.Handle != IntPtr.Zero && !refs.ContainsKey(value.Handle)) {
					refs[value.Handle] = new Ref { Target = value, Peer = value, Class = ClassOf(value.GetType()) };
					handles[value] = value.Handle;
					return value.Handle;
				}
				return Add(value, value, ClassOf(value.GetType()));
			}
		}

		// Whether the handle stands in the object table (Java.Lang.Object.GetObject asks).
		internal static bool IsKnown(IntPtr handle)
		{
			lock (gate)
				return refs.ContainsKey(handle);
		}

		// Records the managed peer of a handle (SetHandle, GetObject).
		internal static void RegisterPeer(IntPtr handle, IJavaObject peer)
		{
			if (handle == IntPtr.Zero)
				return;
			lock (gate) {
				if (refs.TryGetValue(handle, out var r)) {
					if (r.Target == null) {
						r.Target = peer;
						handles[peer] = handle;
					}
					r.Peer = peer;
				}
			}
		}

		// A handle for a Java-side value (a Java-side stand-in, a string, a list, a managed object).
		internal static IntPtr HandleOfTarget(object target)
		{
			if (target == null)
				return IntPtr.Zero;
			if (target is Java.Lang.Object jo)
				return HandleOf(jo);
			lock (gate) {
				if (!handles.TryGetValue(target, out var h))
					h = Add(target, null, ClassOfTarget(target));
				refs[h].Count++;
				return h;
			}
		}

		internal static object TargetOf(IntPtr handle)
		{
			return handle == IntPtr.Zero ? null : RefOf(handle).Target;
		}

		static bool IsValue(object target)
		{
			return target is string || target is Array || target is IList;
		}

		static JavaClass ClassOfTarget(object target)
		{
			if (target is string)
				return ClassFor("java/lang/String");
			if (target is Array)
				return ClassFor("[Ljava/lang/Object;");
			if (target is IList)
				return ClassFor("java/util/ArrayList");
			var attr = target.GetType().GetCustomAttribute<JavaClassAttribute>(false);
			if (attr != null)
				return ClassFor(attr.Name);
			if (target is JavaClass)
				return ClassFor("java/lang/Class");
			return ClassFor("java/lang/Object");
		}

		// Classes

		static void Scan()
		{
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies()) {
				if (asm.IsDynamic || !scanned.Add(asm))
					continue;
				Type[] types;
				try {
					types = asm.GetTypes();
				} catch (ReflectionTypeLoadException e) {
					types = e.Types;
				}
				foreach (var t in types) {
					if (t == null)
						continue;
					var reg = t.GetCustomAttribute<RegisterAttribute>(false);
					if (reg != null && reg.Name.IndexOf('/') >= 0) {
						if (!registered.TryGetValue(reg.Name, out var list))
							registered[reg.Name] = list = new List<Type>();
						list.Add(t);
					}
					var impl = t.GetCustomAttribute<JavaClassAttribute>(false);
					if (impl != null)
						implementations[impl.Name] = t;
				}
			}
		}

		static JavaClass ClassFor(string name)
		{
			lock (gate) {
				if (classes.TryGetValue(name, out var c))
					return c;
				Scan();
				implementations.TryGetValue(name, out var impl);
				registered.TryGetValue(name, out var bindings);
				bool builtin = name == "java/lang/Object" || name == "java/lang/String" || name == "java/lang/Class"
					|| name == "java/util/ArrayList" || name == "java/util/List" || name.StartsWith("[", StringComparison.Ordinal);
				if (impl == null && bindings == null && !builtin)
					return null;
				c = new JavaClass { Name = name, Implementation = impl };
				classes[name] = c;
				if (bindings != null)
					c.Bindings = bindings;
				c.IsInterface = name == "java/util/List" || impl == null && bindings != null && bindings.Exists(t => t.IsInterface);
				if (name != "java/lang/Object" && !c.IsInterface) {
					var baseImpl = impl?.BaseType?.GetCustomAttribute<JavaClassAttribute>(false);
					if (baseImpl != null)
						c.Super = ClassFor(baseImpl.Name);
					else if (impl == null && bindings != null)
						c.Super = SuperOfManaged(bindings.Find(t => !t.IsInterface).BaseType);
					else
						c.Super = ClassFor("java/lang/Object");
				}
				if (name == "java/util/ArrayList")
					c.Interfaces.Add(ClassFor("java/util/List"));
				if (impl != null) {
					foreach (var i in impl.GetCustomAttribute<JavaClassAttribute>(false).Implements ?? Array.Empty<string>())
						AddInterface(c, ClassFor(i));
				}
				if (bindings != null) {
					foreach (var t in bindings)
						foreach (var i in t.GetInterfaces())
							AddInterface(c, DeclaredClass(i));
				}
				c.Missing = impl == null && !builtin && !c.IsInterface && !bindings.Exists(t => !(t.GetCustomAttribute<RegisterAttribute>(false).DoNotGenerateAcw));
				if (c.Missing == false && impl == null && bindings != null)
					c.Managed = bindings.Find(t => !t.IsInterface && !t.GetCustomAttribute<RegisterAttribute>(false).DoNotGenerateAcw);
				return c;
			}
		}

		static void AddInterface(JavaClass c, JavaClass i)
		{
			if (i != null && i != c && !c.Interfaces.Contains(i))
				c.Interfaces.Add(i);
		}

		static JavaClass DeclaredClass(Type t)
		{
			var reg = t.GetCustomAttribute<RegisterAttribute>(false);
			return reg != null && reg.Name.IndexOf('/') >= 0 ? ClassFor(reg.Name) : null;
		}

		static JavaClass SuperOfManaged(Type t)
		{
			for (; t != null && t != typeof(Java.Lang.Object) && t != typeof(object); t = t.BaseType) {
				var c = DeclaredClass(t);
				if (c != null)
					return c;
			}
			return ClassFor("java/lang/Object");
		}

		// The Java class of a managed type: the class it declares, or one made for it (its callable wrapper).
		static JavaClass ClassOf(Type type)
		{
			lock (gate) {
				if (managedClasses.TryGetValue(type, out var c))
					return c;
				c = DeclaredClass(type);
				if (c == null) {
					c = new JavaClass {
						Name = (type.FullName ?? type.Name).Replace('.', '/').Replace('+', '_'),
						Managed = type,
						Super = type.BaseType == typeof(Java.Lang.Object) || type.BaseType == null ? ClassFor("java/lang/Object") : ClassOf(type.BaseType),
					};
					foreach (var i in type.GetInterfaces())
						AddInterface(c, DeclaredClass(i));
				}
				managedClasses[type] = c;
				return c;
			}
		}

		static IntPtr HandleOfClass(JavaClass c)
		{
			lock (gate) {
				if (c.Handle == IntPtr.Zero)
					c.Handle = Add(c, null, ClassFor("java/lang/Class"));
				return c.Handle;
			}
		}

		static JavaClass ClassOfHandle(IntPtr klass)
		{
			return RefOf(klass).Target as JavaClass ?? throw new ArgumentException("0x" + klass.ToString("x") + " is not a class reference", nameof(klass));
		}

		static bool IsAssignable(JavaClass c, JavaClass to)
		{
			if (c == null)
				return false;
			if (c == to || to.Name == "java/lang/Object")
				return true;
			foreach (var i in c.Interfaces)
				if (IsAssignable(i, to))
					return true;
			return IsAssignable(c.Super, to);
		}

		// The Java-side stand-in that implements a class or its nearest superclass; a superclass declared by a
		// binding but implemented nowhere here stops the search.
		static Type ImplementationOf(JavaClass c, out JavaClass missing)
		{
			missing = null;
			for (; c != null; c = c.Super) {
				if (c.Implementation != null)
					return c.Implementation;
				if (c.Missing) {
					missing = c;
					return null;
				}
			}
			return null;
		}

		static Type ImplementationOf(JavaClass c)
		{
			return ImplementationOf(c, out _);
		}

		public static IntPtr FindClass(string classname)
		{
			var c = ClassFor(classname);
			if (c == null || c.Missing)
				throw new Java.Lang.NoClassDefFoundError(classname + (c == null ? "" : ": declared by a binding, but no Java implementation of it is in this process"));
			return HandleOfClass(c);
		}

		public static IntPtr FindClass(string classname, ref IntPtr cachedJniClassHandle)
		{
			if (cachedJniClassHandle == IntPtr.Zero)
				cachedJniClassHandle = FindClass(classname);
			return cachedJniClassHandle;
		}

		public static IntPtr FindClass(Type type)
		{
			return HandleOfClass(ClassOf(type));
		}

		public static IntPtr GetObjectClass(IntPtr jobject)
		{
			var r = RefOf(jobject);
			var h = HandleOfClass(r.Class);
			lock (gate)
				refs[h].Count++;
			return h;
		}

		public static bool IsInstanceOf(IntPtr obj, IntPtr clazz)
		{
			if (obj == IntPtr.Zero)
				return true;
			return IsAssignable(RefOf(obj).Class, ClassOfHandle(clazz));
		}


		public static string GetClassNameFromInstance(IntPtr jobject)
		{
			return jobject == IntPtr.Zero ? "null" : RefOf(jobject).Class.Name.Replace('/', '.');
		}

		// References: a handle names its object for as long as the object lives; only plain values (strings,
		// arrays, lists) with no managed peer are dropped when their last reference is deleted.

		public static IntPtr NewGlobalRef(IntPtr jobject)
		{
			return NewLocalRef(jobject);
		}

		internal static IntPtr NewLocalRef(IntPtr jobject)
		{
			if (jobject == IntPtr.Zero)
				return jobject;
			lock (gate)
				RefOf(jobject).Count++;
			return jobject;
		}

		public static void DeleteGlobalRef(IntPtr jobject)
		{
			DeleteLocalRef(jobject);
		}

		public static void DeleteLocalRef(IntPtr jobject)
		{
			if (jobject == IntPtr.Zero)
				return;
			lock (gate) {
				if (!refs.TryGetValue(jobject, out var r) || --r.Count > 0 || r.Peer != null || !IsValue(r.Target))
					return;
				refs.Remove(jobject);
				handles.Remove(r.Target);
			}
		}

		internal static void Release(IntPtr handle, JniHandleOwnership transfer)
		{
			if ((transfer & (JniHandleOwnership.TransferLocalRef | JniHandleOwnership.TransferGlobalRef)) != 0)
				DeleteLocalRef(handle);
		}

		// Strings and arrays

		public static IntPtr NewString(string text)
		{
			return text == null ? IntPtr.Zero : HandleOfTarget(text);
		}

		public static string GetString(IntPtr value, JniHandleOwnership transfer)
		{
			if (value == IntPtr.Zero)
				return null;
			var target = TargetOf(value);
			Release(value, transfer);
			return target as string ?? target.ToString();
		}

		public static IntPtr ToLocalJniHandle(IJavaObject value)
		{
			var h = HandleOf(value);
			return NewLocalRef(h);
		}

		public static Array GetArray(IntPtr array_ptr, JniHandleOwnership transfer, Type element_type)
		{
			if (array_ptr == IntPtr.Zero)
				return null;
			var items = (IList)TargetOf(array_ptr);
			var result = Array.CreateInstance(element_type, items.Count);
			for (int i = 0; i < items.Count; i++)
				result.SetValue(ToManaged(items[i], element_type), i);
			Release(array_ptr, transfer);
			return result;
		}

		internal static object ToManaged(object target, Type type)
		{
			if (target == null || type.IsInstanceOfType(target))
				return target;
			if (typeof(IJavaObject).IsAssignableFrom(type))
				return GetObject(HandleOfTarget(target), JniHandleOwnership.TransferLocalRef, type);
			throw new InvalidCastException("A Java " + ClassOfTarget(target).Name + " cannot be read as " + type);
		}

		// Managed peers

		internal static IJavaObject GetObject(IntPtr handle, JniHandleOwnership transfer, Type type)
		{
			if (handle == IntPtr.Zero)
				return null;
			var r = RefOf(handle);
			IJavaObject result = null;
			if (type.IsInstanceOfType(r.Peer))
				result = r.Peer;
			else if (type.IsInstanceOfType(r.Target))
				result = (IJavaObject)r.Target;
			if (result != null) {
				Release(handle, transfer);
				return result;
			}
			var wrapper = WrapperType(r.Class, type);
			var peer = (IJavaObject)Activator.CreateInstance(wrapper, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null,
				new object[] { handle, transfer & ~JniHandleOwnership.DoNotRegister }, null);
			if ((transfer & JniHandleOwnership.DoNotRegister) == 0) {
				lock (gate) {
					if (r.Peer == null)
						r.Peer = peer;
				}
			}
			return peer;
		}

		static Type WrapperType(JavaClass c, Type type)
		{
			var queue = new Queue<JavaClass>();
			queue.Enqueue(c);
			while (queue.Count > 0) {
				var k = queue.Dequeue();
				if (k == null)
					continue;
				foreach (var t in k.Bindings) {
					var w = t.IsInterface || t.IsAbstract ? InvokerOf(t) : t;
					if (w != null && type.IsAssignableFrom(w))
						return w;
				}
				queue.Enqueue(k.Super);
				foreach (var i in k.Interfaces)
					queue.Enqueue(i);
			}
			if (!type.IsInterface && !type.IsAbstract)
				return type;
			return InvokerOf(type) ?? throw new InvalidCastException("No managed type wraps a Java " + c.Name + " as " + type);
		}

		static Type InvokerOf(Type t)
		{
			var reg = t.GetCustomAttribute<RegisterAttribute>(false);
			var name = !string.IsNullOrEmpty(reg?.Connector) ? reg.Connector : t.FullName + "Invoker";
			return t.Assembly.GetType(name) ?? FindType(name);
		}

		static Type FindType(string fullName)
		{
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies()) {
				var t = asm.IsDynamic ? null : asm.GetType(fullName);
				if (t != null)
					return t;
			}
			return null;
		}

		// Creating objects

		static IntPtr Allocate(JavaClass c)
		{
			var impl = ImplementationOf(c, out var missing);
			if (missing != null)
				throw new Java.Lang.NoClassDefFoundError(missing.Name + ": no Java implementation of it is in this process");
			lock (gate) {
				var h = Add(impl == null ? null : RuntimeHelpers.GetUninitializedObject(impl), null, c);
				refs[h].Count++;
				return h;
			}
		}

		static unsafe void Construct(IntPtr instance, string signature, JValue* args)
		{
			var r = RefOf(instance);
			if (r.Target == null || r.Target is IJavaObject && r.Target == r.Peer)
				return;
			var impl = r.Target.GetType();
			ConstructorInfo ctor = null;
			for (var t = impl; t != null && ctor == null; t = t.BaseType)
				foreach (var k in t.GetConstructors(All))
					if (Matches(k.GetCustomAttribute<RegisterAttribute>(false), "<init>", signature))
						ctor = k;
			if (ctor == null)
				throw new Java.Lang.NoSuchMethodError(r.Class.Name + ".<init>" + signature);
			InvokeUnwrapped(ctor, r.Target, ArgumentsFor(ctor, signature, args));
		}




		public static unsafe IntPtr StartCreateInstance(Type type, string jniCtorSignature, JValue* constructorParameters)
		{
			return Allocate(ClassOf(type));
		}

		public static unsafe IntPtr StartCreateInstance(Type type, string jniCtorSignature, params JValue[] constructorParameters)
		{
			return Allocate(ClassOf(type));
		}

		public static unsafe IntPtr StartCreateInstance(string jniClassName, string jniCtorSignature, JValue* constructorParameters)
		{
			return Allocate(ClassFor(jniClassName) ?? throw new Java.Lang.NoClassDefFoundError(jniClassName));
		}

		public static unsafe IntPtr StartCreateInstance(string jniClassName, string jniCtorSignature, params JValue[] constructorParameters)
		{
			return Allocate(ClassFor(jniClassName) ?? throw new Java.Lang.NoClassDefFoundError(jniClassName));
		}

		public static unsafe IntPtr StartCreateInstance(IntPtr jclass, IntPtr constructorId, JValue* constructorParameters)
		{
			return Allocate(ClassOfHandle(jclass));
		}

		public static unsafe IntPtr StartCreateInstance(IntPtr jclass, IntPtr constructorId, params JValue[] constructorParameters)
		{
			return Allocate(ClassOfHandle(jclass));
		}

		public static unsafe void FinishCreateInstance(IntPtr instance, string jniCtorSignature, JValue* constructorParameters)
		{
			Construct(instance, jniCtorSignature, constructorParameters);
		}

		public static unsafe void FinishCreateInstance(IntPtr instance, string jniCtorSignature, params JValue[] constructorParameters)
		{
			fixed (JValue* p = constructorParameters)
				Construct(instance, jniCtorSignature, p);
		}

		public static unsafe void FinishCreateInstance(IntPtr instance, IntPtr jclass, IntPtr constructorId, JValue* constructorParameters)
		{
			Construct(instance, Member(constructorId).Signature, constructorParameters);
		}

		public static unsafe void FinishCreateInstance(IntPtr instance, IntPtr jclass, IntPtr constructorId, params JValue[] constructorParameters)
		{
			fixed (JValue* p = constructorParameters)
				Construct(instance, Member(constructorId).Signature, p);
		}

		// Members

		static bool Matches(RegisterAttribute reg, string name, string signature)
		{
			if (reg == null)
				return false;
			var n = reg.Name == ".ctor" ? "<init>" : reg.Name;
			return n == name && (signature == null || reg.Signature == signature);
		}

		static MethodBase FindImplementationMethod(Type impl, string name, string signature)
		{
			for (var t = impl; t != null; t = t.BaseType) {
				if (name == "<init>") {
					foreach (var k in t.GetConstructors(All))
						if (Matches(k.GetCustomAttribute<RegisterAttribute>(false), name, signature))
							return k;
					continue;
				}
				foreach (var m in t.GetMethods(All))
					if (Matches(m.GetCustomAttribute<RegisterAttribute>(false), name, signature))
						return m;
			}
			return null;
		}

		static MemberInfo FindImplementationField(Type impl, string name)
		{
			for (var t = impl; t != null; t = t.BaseType) {
				foreach (var f in t.GetFields(All))
					if (Matches(f.GetCustomAttribute<RegisterAttribute>(false), name, null))
						return f;
				foreach (var p in t.GetProperties(All))
					if (Matches(p.GetCustomAttribute<RegisterAttribute>(false), name, null))
						return p;
			}
			return null;
		}

		static bool DeclaredBy(Type t, string name, string signature)
		{
			foreach (var m in t.GetMethods(All))
				if (Matches(m.GetCustomAttribute<RegisterAttribute>(false), name, signature))
					return true;
			foreach (var k in t.GetConstructors(All))
				if (Matches(k.GetCustomAttribute<RegisterAttribute>(false), name, signature))
					return true;
			return false;
		}

		static bool Declares(JavaClass c, string name, string signature)
		{
			if (c == null)
				return false;
			if (c.Implementation != null && FindImplementationMethod(c.Implementation, name, signature) != null)
				return true;
			foreach (var t in c.Bindings)
				if (DeclaredBy(t, name, signature))
					return true;
			if (c.Managed != null) {
				for (var t = c.Managed; t != null; t = t.BaseType)
					if (DeclaredBy(t, name, signature))
						return true;
			}
			if (name == "<init>")
				return false;
			foreach (var i in c.Interfaces)
				if (Declares(i, name, signature))
					return true;
			return Declares(c.Super, name, signature);
		}

		static IntPtr MemberId(IntPtr jclass, string name, string sig, bool isStatic, bool isField)
		{
			var c = ClassOfHandle(jclass);
			lock (gate) {
				if (memberIds.TryGetValue((c, name, sig, isStatic), out var id))
					return id;
			}
			var m = new JavaMember { Class = c, Name = name, Signature = sig, IsStatic = isStatic };
			if (isField) {
				m.Field = ImplementationOf(c) is Type impl ? FindImplementationField(impl, name) : null;
				if (m.Field == null)
					throw new Java.Lang.NoSuchFieldError(c.Name + "." + name + " " + sig);
			} else if (!Declares(c, name, sig))
				throw new Java.Lang.NoSuchMethodError(c.Name + "." + name + sig);
			lock (gate) {
				if (!memberIds.TryGetValue((c, name, sig, isStatic), out var id))
					memberIds[(c, name, sig, isStatic)] = id = Add(m, null, ClassFor("java/lang/Object"));
				return id;
			}
		}

		static JavaMember Member(IntPtr id)
		{
			return RefOf(id).Target as JavaMember ?? throw new ArgumentException("0x" + id.ToString("x") + " is not a method or field ID", nameof(id));
		}

		public static IntPtr GetMethodID(IntPtr kls, string name, string signature)
		{
			return MemberId(kls, name, signature, false, false);
		}

		public static IntPtr GetStaticMethodID(IntPtr kls, string name, string signature)
		{
			return MemberId(kls, name, signature, true, false);
		}

		public static IntPtr GetFieldID(IntPtr kls, string name, string signature)
		{
			return MemberId(kls, name, signature, false, true);
		}

		public static IntPtr GetStaticFieldID(IntPtr kls, string name, string signature)
		{
			return MemberId(kls, name, signature, true, true);
		}

		// Fields

		static object ReadField(MemberInfo field, object target)
		{
			return field is FieldInfo f ? f.GetValue(target) : ((PropertyInfo)field).GetValue(target);
		}

		public static IntPtr GetObjectField(IntPtr jobject, IntPtr jfieldID)
		{
			return HandleOfTarget(ReadField(Member(jfieldID).Field, RefOf(jobject).Target));
		}

		public static IntPtr GetStaticObjectField(IntPtr jclass, IntPtr jfieldID)
		{
			return HandleOfTarget(ReadField(Member(jfieldID).Field, null));
		}

		public static void SetField(IntPtr jobject, IntPtr jfieldID, IntPtr val)
		{
			var field = Member(jfieldID).Field;
			var target = RefOf(jobject).Target;
			var value = TargetOf(val);
			if (field is FieldInfo f)
				f.SetValue(target, value);
			else
				((PropertyInfo)field).SetValue(target, value);
		}

		// Calls

		static List<char> ParameterKinds(string signature, out char returnKind)
		{
			var kinds = new List<char>();
			int i = 1;
			while (signature[i] != ')') {
				char k = signature[i];
				while (signature[i] == '[')
					i++;
				if (signature[i] == 'L')
					i = signature.IndexOf(';', i);
				kinds.Add(k == '[' ? 'L' : k);
				i++;
			}
			returnKind = signature[i + 1] == '[' ? 'L' : signature[i + 1];
			return kinds;
		}

		static object FromJValue(char kind, JValue v)
		{
			switch (kind) {
			case 'Z': return v.z != 0;
			case 'B': return v.b;
			case 'C': return v.c;
			case 'S': return v.s;
			case 'I': return v.i;
			case 'J': return v.j;
			case 'F': return v.f;
			case 'D': return v.d;
			default: return v.l;
			}
		}

		static JValue ToJValue(char kind, object value)
		{
			switch (kind) {
			case 'V': return default(JValue);
			case 'Z': return new JValue((bool)value);
			case 'B': return new JValue((sbyte)value);
			case 'C': return new JValue((char)value);
			case 'S': return new JValue((short)value);
			case 'I': return new JValue((int)value);
			case 'J': return new JValue((long)value);
			case 'F': return new JValue((float)value);
			case 'D': return new JValue((double)value);
			default: return new JValue(value is IntPtr h ? h : HandleOfTarget(value));
			}
		}

		static unsafe object[] ArgumentsFor(MethodBase method, string signature, JValue* args)
		{
			var kinds = ParameterKinds(signature, out _);
			var parameters = method.GetParameters();
			var values = new object[kinds.Count];
			for (int i = 0; i < kinds.Count; i++) {
				var v = FromJValue(kinds[i], args[i]);
				values[i] = kinds[i] == 'L' ? ToManaged(TargetOf((IntPtr)v), parameters[i].ParameterType) : v;
			}
			return values;
		}

		static object InvokeUnwrapped(MethodBase method, object target, object[] args)
		{
			try {
				return method is ConstructorInfo ctor && target != null ? ctor.Invoke(target, args) : method.Invoke(target, args);
			} catch (TargetInvocationException e) when (e.InnerException != null) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		// The managed member, if any, that implements a Java method for this peer type in managed code (not in a
		// binding that would only call back into Java).
		static (MethodInfo, RegisterAttribute) ManagedImplementation(Type type, string name, string signature)
		{
			lock (gate) {
				if (managedImpls.TryGetValue((type, name, signature), out var found))
					return found;
			}
			(MethodInfo, RegisterAttribute) result = (null, null);
			foreach (var i in type.GetInterfaces()) {
				var methods = i.GetMethods();
				for (int k = 0; k < methods.Length && result.Item1 == null; k++) {
					var reg = methods[k].GetCustomAttribute<RegisterAttribute>(false);
					if (!Matches(reg, name, signature))
						continue;
					var map = type.GetInterfaceMap(i);
					int index = Array.IndexOf(map.InterfaceMethods, methods[k]);
					if (index >= 0 && !IsBinding(map.TargetMethods[index].DeclaringType))
						result = (methods[k], reg);
				}
			}
			for (var t = type; t != null && result.Item1 == null; t = t.BaseType) {
				foreach (var m in t.GetMethods(All)) {
					var reg = m.GetCustomAttribute<RegisterAttribute>(false);
					if (!Matches(reg, name, signature) || m.IsStatic)
						continue;
					var over = MostDerived(type, m);
					if (!IsBinding(over.DeclaringType))
						result = (m, reg);
					break;
				}
			}
			lock (gate)
				managedImpls[(type, name, signature)] = result;
			return result;
		}

		static MethodInfo MostDerived(Type type, MethodInfo method)
		{
			var root = method.GetBaseDefinition();
			for (var t = type; t != null; t = t.BaseType)
				foreach (var m in t.GetMethods(All))
					if (m.Name == method.Name && !m.IsStatic && m.GetBaseDefinition() == root)
						return m;
			return method;
		}

		static bool IsBinding(Type t)
		{
			return t.GetCustomAttribute<RegisterAttribute>(false)?.DoNotGenerateAcw == true;
		}

		static Delegate Connector(MethodInfo declared, RegisterAttribute reg)
		{
			var key = declared.DeclaringType.AssemblyQualifiedName + "|" + reg.Connector;
			lock (gate) {
				if (connectors.TryGetValue(key, out var d))
					return d;
			}
			var parts = (reg.Connector ?? "").Split(new[] { ':' }, 2);
			var type = declared.DeclaringType;
			if (parts.Length == 2) {
				var typeName = parts[1].Split(',')[0].Trim();
				type = declared.DeclaringType.Assembly.GetType(typeName) ?? FindType(typeName);
			}
			var getter = type?.GetMethod(parts[0], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, Type.EmptyTypes, null);
			if (getter == null)
				throw new Java.Lang.NoSuchMethodError("connector '" + reg.Connector + "' of " + declared.DeclaringType + "." + declared.Name + " not found");
			var dlg = (Delegate)getter.Invoke(null, null);
			lock (gate)
				connectors[key] = dlg;
			return dlg;
		}

		static unsafe JValue Call(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* args, bool nonvirtual)
		{
			var m = Member(jmethod);
			var kinds = ParameterKinds(m.Signature, out char returnKind);
			Ref r = m.IsStatic ? null : RefOf(jobject);
			if (r != null && !nonvirtual && r.Peer != null) {
				var (declared, reg) = ManagedImplementation(r.Peer.GetType(), m.Name, m.Signature);
				if (declared != null) {
					var values = new object[kinds.Count + 2];
					values[0] = Handle;
					values[1] = jobject;
					for (int i = 0; i < kinds.Count; i++)
						values[i + 2] = FromJValue(kinds[i], args[i]);
					object result;
					try {
						result = Connector(declared, reg).DynamicInvoke(values);
					} catch (TargetInvocationException e) when (e.InnerException != null) {
						ExceptionDispatchInfo.Capture(e.InnerException).Throw();
						throw;
					}
					return ToJValue(returnKind, result);
				}
			}
			var owner = m.IsStatic ? ClassOfHandle(jclass) : nonvirtual ? ClassOfHandle(jclass) : r.Class;
			var impl = ImplementationOf(owner);
			var target = r?.Target;
			MethodBase method = impl == null || !m.IsStatic && !impl.IsInstanceOfType(target) ? null : FindImplementationMethod(impl, m.Name, m.Signature);
			if (method == null)
				throw new Java.Lang.NoSuchMethodError(owner.Name + "." + m.Name + m.Signature + ": no Java implementation of it is in this process");
			return ToJValue(returnKind, InvokeUnwrapped(method, m.IsStatic ? null : target, ArgumentsFor(method, m.Signature, args)));
		}

		// Calls made by the Java-side stand-ins on a Java object (a managed listener, another stand-in).
		internal static unsafe object CallJava(object target, string name, string signature, params object[] args)
		{
			var h = HandleOfTarget(target);
			var id = GetMethodID(HandleOfClass(RefOf(h).Class), name, signature);
			var kinds = ParameterKinds(signature, out char returnKind);
			var values = new JValue[kinds.Count];
			for (int i = 0; i < kinds.Count; i++)
				values[i] = ToJValue(kinds[i], args[i]);
			JValue v;
			fixed (JValue* p = values)
				v = Call(h, IntPtr.Zero, id, p, false);
			if (returnKind == 'L')
				return TargetOf(v.l);
			return returnKind == 'V' ? null : FromJValue(returnKind, v);
		}

		// The managed peer of a Java-side object, made on first use as GetObject would.
		internal static T PeerOf<T>(object target) where T : class, IJavaObject
		{
			return (T)GetObject(HandleOfTarget(target), JniHandleOwnership.TransferLocalRef, typeof(T));
		}

		public static unsafe void CallVoidMethod(IntPtr jobject, IntPtr jmethod) => Call(jobject, IntPtr.Zero, jmethod, null, false);
		public static unsafe void CallVoidMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => Call(jobject, IntPtr.Zero, jmethod, parms, false);
		public static unsafe bool CallBooleanMethod(IntPtr jobject, IntPtr jmethod) => Call(jobject, IntPtr.Zero, jmethod, null, false).z != 0;
		public static unsafe bool CallBooleanMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => Call(jobject, IntPtr.Zero, jmethod, parms, false).z != 0;
		public static unsafe int CallIntMethod(IntPtr jobject, IntPtr jmethod) => Call(jobject, IntPtr.Zero, jmethod, null, false).i;
		public static unsafe int CallIntMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => Call(jobject, IntPtr.Zero, jmethod, parms, false).i;
		public static unsafe float CallFloatMethod(IntPtr jobject, IntPtr jmethod) => Call(jobject, IntPtr.Zero, jmethod, null, false).f;
		public static unsafe float CallFloatMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => Call(jobject, IntPtr.Zero, jmethod, parms, false).f;
		public static unsafe double CallDoubleMethod(IntPtr jobject, IntPtr jmethod) => Call(jobject, IntPtr.Zero, jmethod, null, false).d;
		public static unsafe double CallDoubleMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => Call(jobject, IntPtr.Zero, jmethod, parms, false).d;
		public static unsafe IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod) => Call(jobject, IntPtr.Zero, jmethod, null, false).l;
		public static unsafe IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => Call(jobject, IntPtr.Zero, jmethod, parms, false).l;

		public static unsafe void CallNonvirtualVoidMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) => Call(jobject, jclass, jmethod, null, true);
		public static unsafe void CallNonvirtualVoidMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) => Call(jobject, jclass, jmethod, parms, true);
		public static unsafe bool CallNonvirtualBooleanMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) => Call(jobject, jclass, jmethod, null, true).z != 0;
		public static unsafe bool CallNonvirtualBooleanMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) => Call(jobject, jclass, jmethod, parms, true).z != 0;
		public static unsafe int CallNonvirtualIntMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) => Call(jobject, jclass, jmethod, null, true).i;
		public static unsafe int CallNonvirtualIntMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) => Call(jobject, jclass, jmethod, parms, true).i;
		public static unsafe float CallNonvirtualFloatMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) => Call(jobject, jclass, jmethod, null, true).f;
		public static unsafe float CallNonvirtualFloatMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) => Call(jobject, jclass, jmethod, parms, true).f;
		public static unsafe double CallNonvirtualDoubleMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) => Call(jobject, jclass, jmethod, null, true).d;
		public static unsafe double CallNonvirtualDoubleMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) => Call(jobject, jclass, jmethod, parms, true).d;
		public static unsafe IntPtr CallNonvirtualObjectMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod) => Call(jobject, jclass, jmethod, null, true).l;
		public static unsafe IntPtr CallNonvirtualObjectMethod(IntPtr jobject, IntPtr jclass, IntPtr jmethod, JValue* parms) => Call(jobject, jclass, jmethod, parms, true).l;

		public static unsafe float CallStaticFloatMethod(IntPtr jclass, IntPtr jmethod, JValue* parms) => Call(IntPtr.Zero, jclass, jmethod, parms, false).f;
		public static unsafe double CallStaticDoubleMethod(IntPtr jclass, IntPtr jmethod, JValue* parms) => Call(IntPtr.Zero, jclass, jmethod, parms, false).d;
		public static unsafe IntPtr CallStaticObjectMethod(IntPtr jclass, IntPtr jmethod) => Call(IntPtr.Zero, jclass, jmethod, null, false).l;
		public static unsafe IntPtr CallStaticObjectMethod(IntPtr jclass, IntPtr jmethod, JValue* parms) => Call(IntPtr.Zero, jclass, jmethod, parms, false).l;
	}
}
