// Stand-in for uLua's LuaInterface, over a real Lua 5.4 state from the KeraLua package: the script
// manager, Lua functions called from C#, wrapped types registered with RegisterLib, and uLua's
// object translator (one object table; objects of types with no wrap reached by reflection).
// A C# function raises its Lua error by throwing LuaException; the dispatcher hands it to a Lua
// wrapper that calls error(), so no Lua error unwinds through managed frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using KeraLua;

namespace LuaInterface
{
    public delegate int LuaCSFunction(IntPtr L);

    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type) { }
    }

    public enum LuaTypes
    {
        LUA_TNONE = -1,
        LUA_TNIL = 0,
        LUA_TBOOLEAN = 1,
        LUA_TLIGHTUSERDATA = 2,
        LUA_TNUMBER = 3,
        LUA_TSTRING = 4,
        LUA_TTABLE = 5,
        LUA_TFUNCTION = 6,
        LUA_TUSERDATA = 7,
    }

    public class LuaException : Exception
    {
        public LuaException(string message) : base(message) { }
    }

    public struct LuaMethod
    {
        public string name;
        public LuaCSFunction func;
        public LuaMethod(string name, LuaCSFunction func) { this.name = name; this.func = func; }
    }

    public struct LuaField
    {
        public string name;
        public LuaCSFunction getter;
        public LuaCSFunction setter;
        public LuaField(string name, LuaCSFunction getter, LuaCSFunction setter) { this.name = name; this.getter = getter; this.setter = setter; }
    }

    public static class LuaDLL
    {
        public static int lua_gettop(IntPtr L) { return Lua.FromIntPtr(L).GetTop(); }

        /// <summary>Raises a Lua error: it does not return.</summary>
        public static void luaL_error(IntPtr L, string message) { throw new LuaException(message); }

        public static LuaTypes lua_type(IntPtr L, int index) { return (LuaTypes)(int)Lua.FromIntPtr(L).Type(index); }
    }

    public static class Debugger
    {
        public static void LogWarning(string message) { UnityEngine.Debug.LogWarning(message); }
    }

    public class LuaFunction
    {
        private readonly LuaScriptMgr mgr;
        private readonly int reference;

        internal LuaFunction(LuaScriptMgr mgr, int reference) { this.mgr = mgr; this.reference = reference; }

        /// <summary>Pushes the error handler and the function; returns the old top for PCall and EndPCall.</summary>
        public int BeginPCall()
        {
            Lua lua = mgr.lua;
            int oldTop = lua.GetTop();
            lua.RawGetInteger(LuaRegistry.Index, mgr.tracebackRef);
            lua.RawGetInteger(LuaRegistry.Index, reference);
            return oldTop;
        }

        public IntPtr GetLuaState() { return mgr.lua.Handle; }

        /// <summary>Calls the function with the nArgs values pushed after BeginPCall; its results stay on the stack.</summary>
        public void PCall(int oldTop, int nArgs)
        {
            Lua lua = mgr.lua;
            if (lua.PCall(nArgs, -1, oldTop + 1) != LuaStatus.OK)
            {
                string message = lua.ToString(-1, false);
                lua.SetTop(oldTop);
                throw new LuaException(message);
            }
        }

        public void EndPCall(int oldTop) { mgr.lua.SetTop(oldTop); }

        public object[] Call(params object[] args)
        {
            int oldTop = BeginPCall();
            foreach (object arg in args)
            {
                LuaScriptMgr.Push(mgr.lua.Handle, arg);
            }
            PCall(oldTop, args.Length);
            object[] results = Enumerable.Range(oldTop + 2, mgr.lua.GetTop() - oldTop - 1).Select(i => LuaScriptMgr.GetVarObject(mgr.lua.Handle, i)).ToArray();
            EndPCall(oldTop);
            return results;
        }
    }

    public class LuaScriptMgr
    {
        public static LuaScriptMgr Instance { get; private set; }
        public static string luaFolder = Path.Combine(AppContext.BaseDirectory, "Lua");

        private static readonly IntPtr errorMark = (IntPtr)1;
        private readonly List<LuaCSFunction> functions = new List<LuaCSFunction>();
        private readonly Dictionary<string, int> memberFunctions = new Dictionary<string, int>();
        private readonly List<object> objects = new List<object>();
        private readonly Dictionary<object, int> objectIds = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);
        private readonly Dictionary<Type, int> metatables = new Dictionary<Type, int>();
        private readonly Dictionary<Type, Dictionary<string, LuaCSFunction>> wrapMethods = new Dictionary<Type, Dictionary<string, LuaCSFunction>>();
        private readonly Dictionary<Type, Dictionary<string, LuaField>> wrapFields = new Dictionary<Type, Dictionary<string, LuaField>>();
        private readonly KeraLua.LuaFunction dispatcher;
        private readonly int makeRef;
        private readonly int objectTableRef;
        private readonly int genericMetaRef;
        private readonly int typeMetaRef;
        internal readonly int tracebackRef;
        internal readonly Lua lua;

        public IntPtr L { get { return lua.Handle; } }

        public LuaScriptMgr()
        {
            Instance = this;
            lua = new Lua();
            dispatcher = dispatch;
            lua.PushCFunction(dispatcher);
            lua.PushLightUserData(errorMark);
            check(lua.LoadString(@"
local dispatch, mark = ...
local cache = {}
local function pass(first, ...)
  if first == mark then error((...), 2) end
  return first, ...
end
return function(id)
  local f = cache[id]
  if not f then
    f = function(...) return pass(dispatch(id, ...)) end
    cache[id] = f
  end
  return f
end", "LuaScriptMgr"));
            lua.Insert(-3);
            check(lua.PCall(2, 1, 0));
            makeRef = lua.Ref(LuaRegistry.Index);
            check(lua.LoadString("return setmetatable({}, {__mode = 'v'}), debug.traceback"));
            check(lua.PCall(0, 2, 0));
            tracebackRef = lua.Ref(LuaRegistry.Index);
            objectTableRef = lua.Ref(LuaRegistry.Index);
            genericMetaRef = newMetatable(getMember, setMember, null);
            typeMetaRef = newMetatable(getStatic, null, construct);
            check(lua.DoString("package.path = [[" + luaFolder + "/?.lua;]] .. package.path"));
            lua.NewTable();
            pushFunction(importType);
            lua.SetField(-2, "import_type");
            lua.SetGlobal("luanet");
        }

        private void check(bool failed) { if (failed) throw new LuaException(lua.ToString(-1, false)); }
        private void check(LuaStatus status) { if (status != LuaStatus.OK) throw new LuaException(lua.ToString(-1, false)); }

        public void DoFile(string fileName)
        {
            int oldTop = lua.GetTop();
            lua.RawGetInteger(LuaRegistry.Index, tracebackRef);
            string path = Path.Combine(luaFolder, fileName);
            if (lua.LoadFile(path) != LuaStatus.OK || lua.PCall(0, 0, oldTop + 1) != LuaStatus.OK)
            {
                string message = lua.ToString(-1, false);
                lua.SetTop(oldTop);
                throw new LuaException(message);
            }
            lua.SetTop(oldTop);
        }

        public object[] DoString(string chunk)
        {
            check(lua.LoadString(chunk, "chunk"));
            int reference = lua.Ref(LuaRegistry.Index);
            return new LuaFunction(this, reference).Call();
        }

        /// <summary>A global function by name, or a dotted name through nested tables; null where none.</summary>
        public LuaFunction GetLuaFunction(string name)
        {
            int oldTop = lua.GetTop();
            lua.PushGlobalTable();
            foreach (string part in name.Split('.'))
            {
                if (lua.Type(-1) != LuaType.Table)
                {
                    lua.SetTop(oldTop);
                    return null;
                }
                lua.PushString(part);
                lua.RawGet(-2);
                lua.Remove(-2);
            }
            if (lua.Type(-1) != LuaType.Function)
            {
                lua.SetTop(oldTop);
                return null;
            }
            return new LuaFunction(this, lua.Ref(LuaRegistry.Index));
        }

        // ------------------------------------------------------------ C# functions in Lua

        private int dispatch(IntPtr L)
        {
            Lua state = Lua.FromIntPtr(L);
            LuaCSFunction f = functions[(int)state.ToInteger(1)];
            state.Remove(1);
            try
            {
                return f(L);
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                state.SetTop(0);
                state.PushLightUserData(errorMark);
                state.PushString(e is LuaException ? e.Message : e.GetType().Name + ": " + e.Message);
                return 2;
            }
        }

        private void pushFunction(LuaCSFunction f)
        {
            functions.Add(f);
            pushFunctionId(functions.Count - 1);
        }

        private void pushFunctionId(int id)
        {
            lua.RawGetInteger(LuaRegistry.Index, makeRef);
            lua.PushInteger(id);
            lua.Call(1, 1);
        }

        private int newMetatable(LuaCSFunction index, LuaCSFunction newIndex, LuaCSFunction call)
        {
            lua.NewTable();
            pushFunction(index);
            lua.SetField(-2, "__index");
            if (newIndex != null)
            {
                pushFunction(newIndex);
                lua.SetField(-2, "__newindex");
            }
            if (call != null)
            {
                pushFunction(call);
                lua.SetField(-2, "__call");
            }
            pushFunction(state =>
            {
                Push(state, GetLuaObject(state, 1).ToString());
                return 1;
            });
            lua.SetField(-2, "__tostring");
            return lua.Ref(LuaRegistry.Index);
        }

        /// <summary>
        /// Binds a wrap: a nested global table named name holding the methods, and the metatable of
        /// the type's instances (__index returns a method or runs the field's getter with (object,
        /// key) on the stack, __newindex runs the setter with (object, key, value)).
        /// </summary>
        public static void RegisterLib(IntPtr L, string name, Type type, LuaMethod[] regs, LuaField[] fields, Type baseType)
        {
            LuaScriptMgr mgr = Instance;
            Lua lua = mgr.lua;
            mgr.wrapMethods[type] = regs.ToDictionary(r => r.name, r => r.func);
            mgr.wrapFields[type] = fields.ToDictionary(f => f.name);
            lua.PushGlobalTable();
            foreach (string part in name.Split('.'))
            {
                if (lua.GetField(-1, part) != LuaType.Table)
                {
                    lua.Pop(1);
                    lua.NewTable();
                    lua.PushCopy(-1);
                    lua.SetField(-3, part);
                }
                lua.Remove(-2);
            }
            foreach (LuaMethod reg in regs)
            {
                mgr.pushFunction(reg.func);
                lua.SetField(-2, reg.name);
            }
            lua.Pop(1);
            mgr.metatables[type] = mgr.newMetatable(state => mgr.getWrapped(state, type), state => mgr.setWrapped(state, type), null);
            if (mgr.wrapMethods[type].ContainsKey("__tostring"))
            {
                lua.RawGetInteger(LuaRegistry.Index, mgr.metatables[type]);
                mgr.pushFunction(mgr.wrapMethods[type]["__tostring"]);
                lua.SetField(-2, "__tostring");
                lua.Pop(1);
            }
        }

        private int getWrapped(IntPtr L, Type type)
        {
            string key = GetString(L, 2);
            LuaCSFunction method;
            LuaField field;
            if (wrapMethods[type].TryGetValue(key, out method))
            {
                pushFunction(method);
                return 1;
            }
            if (wrapFields[type].TryGetValue(key, out field))
            {
                return field.getter(L);
            }
            return getMember(L);
        }

        private int setWrapped(IntPtr L, Type type)
        {
            LuaField field;
            if (wrapFields[type].TryGetValue(GetString(L, 2), out field))
            {
                return field.setter(L);
            }
            return setMember(L);
        }

        // ------------------------------------------------------------ the object table

        public static void PushObject(IntPtr L, object o)
        {
            LuaScriptMgr mgr = Instance;
            Lua lua = Lua.FromIntPtr(L);
            if (o == null)
            {
                lua.PushNil();
                return;
            }
            int id;
            if (!mgr.objectIds.TryGetValue(o, out id))
            {
                id = mgr.objects.Count;
                // Nothing here removes an object from this list. No metatable in this stub has
                // __gc, whereas LuaInterface's translator uses __gc to drop an object once Lua
                // collects its userdata.
                mgr.objects.Add(o);
                mgr.objectIds[o] = id;
            }
            lua.RawGetInteger(LuaRegistry.Index, mgr.objectTableRef);
            if (lua.RawGetInteger(-1, id) == LuaType.UserData)
            {
                lua.Remove(-2);
                return;
            }
            lua.Pop(1);
            System.Runtime.InteropServices.Marshal.WriteInt32(lua.NewUserData(4), id);
            int meta = o is TypeProxy ? mgr.typeMetaRef : mgr.genericMetaRef;
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                int wrapped;
                if (mgr.metatables.TryGetValue(t, out wrapped))
                {
                    meta = wrapped;
                    break;
                }
            }
            lua.RawGetInteger(LuaRegistry.Index, meta);
            lua.SetMetaTable(-2);
            lua.PushCopy(-1);
            lua.RawSetInteger(-3, id);
            lua.Remove(-2);
        }

        /// <summary>The C# object at index; null for anything else.</summary>
        public static object GetLuaObject(IntPtr L, int index)
        {
            Lua lua = Lua.FromIntPtr(L);
            if (lua.Type(index) != LuaType.UserData || lua.RawLen(index) != 4)
            {
                return null;
            }
            int id = System.Runtime.InteropServices.Marshal.ReadInt32(lua.ToUserData(index));
            List<object> objects = Instance.objects;
            return id >= 0 && id < objects.Count ? objects[id] : null;
        }

        public static object GetNetObjectSelf(IntPtr L, int index, string typeName)
        {
            object o = GetLuaObject(L, index);
            for (Type t = o == null ? null : o.GetType(); t != null; t = t.BaseType)
            {
                if (t.FullName == typeName)
                {
                    return o;
                }
            }
            Lua lua = Lua.FromIntPtr(L);
            LuaDLL.luaL_error(L, string.Format("bad argument #{0} ({1} expected, got {2})", index, typeName, o == null ? lua.TypeName(lua.Type(index)) : o.GetType().FullName));
            return null;
        }

        public static T GetUnityObject<T>(IntPtr L, int index) where T : class { return GetLuaObject(L, index) as T; }

        public static void CheckArgsCount(IntPtr L, int count)
        {
            int given = LuaDLL.lua_gettop(L);
            if (given != count)
            {
                LuaDLL.luaL_error(L, string.Format("no overload of this method takes {0} arguments (expected {1})", given, count));
            }
        }

        public static double GetNumber(IntPtr L, int index)
        {
            Lua lua = Lua.FromIntPtr(L);
            if (!lua.IsNumber(index))
            {
                LuaDLL.luaL_error(L, string.Format("bad argument #{0} (number expected, got {1})", index, lua.TypeName(lua.Type(index))));
            }
            return lua.ToNumber(index);
        }

        public static bool GetBoolean(IntPtr L, int index)
        {
            Lua lua = Lua.FromIntPtr(L);
            if (lua.Type(index) != LuaType.Boolean)
            {
                LuaDLL.luaL_error(L, string.Format("bad argument #{0} (boolean expected, got {1})", index, lua.TypeName(lua.Type(index))));
            }
            return lua.ToBoolean(index);
        }

        public static string GetString(IntPtr L, int index)
        {
            Lua lua = Lua.FromIntPtr(L);
            switch (lua.Type(index))
            {
                case LuaType.Nil:
                    return null;
                case LuaType.String:
                case LuaType.Number:
                    return lua.ToString(index, false);
                case LuaType.UserData:
                    return GetLuaObject(L, index).ToString();
            }
            LuaDLL.luaL_error(L, string.Format("bad argument #{0} (string expected, got {1})", index, lua.TypeName(lua.Type(index))));
            return null;
        }

        /// <summary>A T[] from a Lua table of objects (or a pushed array); null for nil.</summary>
        public static T[] GetArrayObject<T>(IntPtr L, int index)
        {
            return (T[])toArray(L, index, typeof(T[]));
        }

        private static Array toArray(IntPtr L, int index, Type arrayType)
        {
            Lua lua = Lua.FromIntPtr(L);
            if (lua.Type(index) == LuaType.Table)
            {
                index = lua.AbsIndex(index);
                Type element = arrayType.GetElementType();
                Array array = Array.CreateInstance(element, (int)lua.RawLen(index));
                for (int i = 0; i < array.Length; i++)
                {
                    lua.RawGetInteger(index, i + 1);
                    array.SetValue(toType(L, -1, element), i);
                    lua.Pop(1);
                }
                return array;
            }
            if (lua.Type(index) == LuaType.Nil)
            {
                return null;
            }
            Array given = GetLuaObject(L, index) as Array;
            if (given == null || !arrayType.IsInstanceOfType(given))
            {
                LuaDLL.luaL_error(L, string.Format("bad argument #{0} ({1} expected)", index, arrayType.Name));
            }
            return given;
        }

        /// <summary>A Lua table of the pushed elements; nil for null.</summary>
        public static void PushArray(IntPtr L, Array array)
        {
            Lua lua = Lua.FromIntPtr(L);
            if (array == null)
            {
                lua.PushNil();
                return;
            }
            lua.CreateTable(array.Length, 0);
            for (int i = 0; i < array.Length; i++)
            {
                Push(L, array.GetValue(i));
                lua.RawSetInteger(-2, i + 1);
            }
        }

        public static void Push(IntPtr L, int n) { Lua.FromIntPtr(L).PushInteger(n); }
        public static void Push(IntPtr L, long n) { Lua.FromIntPtr(L).PushInteger(n); }
        public static void Push(IntPtr L, bool b) { Lua.FromIntPtr(L).PushBoolean(b); }
        public static void Push(IntPtr L, Type t) { PushObject(L, t); }

        public static void Push(IntPtr L, string s)
        {
            if (s == null)
            {
                Lua.FromIntPtr(L).PushNil();
            }
            else
            {
                Lua.FromIntPtr(L).PushString(s);
            }
        }

        /// <summary>Numbers, booleans and strings as Lua values; anything else through the object table.</summary>
        public static void Push(IntPtr L, object o)
        {
            Lua lua = Lua.FromIntPtr(L);
            if (o == null)
            {
                lua.PushNil();
            }
            else if (o is bool)
            {
                lua.PushBoolean((bool)o);
            }
            else if (o is string)
            {
                lua.PushString((string)o);
            }
            else if (o is Enum || o is int || o is long)
            {
                lua.PushInteger(Convert.ToInt64(o));
            }
            else if (o is float || o is double)
            {
                lua.PushNumber(Convert.ToDouble(o));
            }
            else
            {
                // Here a byte, short, uint, char or decimal reaches Lua as an object, whereas
                // LuaInterface's translator pushes every primitive number as a Lua number.
                PushObject(L, o);
            }
        }

        /// <summary>The value at index as C#: numbers as double.</summary>
        public static object GetVarObject(IntPtr L, int index)
        {
            Lua lua = Lua.FromIntPtr(L);
            switch (lua.Type(index))
            {
                case LuaType.Boolean: return lua.ToBoolean(index);
                case LuaType.Number: return lua.ToNumber(index);
                case LuaType.String: return lua.ToString(index, false);
                case LuaType.UserData: return GetLuaObject(L, index);
            }
            // Tables, functions and light userdata give null here, whereas uLua gives a LuaTable
            // for a table and a LuaFunction for a function.
            return null;
        }

        // ------------------------------------------------------------ reflection for unwrapped types

        private class TypeProxy
        {
            public Type type;
            public override string ToString() { return "ProxyType(" + type.FullName + ")"; }
        }

        private int importType(IntPtr L)
        {
            string name = GetString(L, 1);
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null)
                ?? AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetExportedTypes()).FirstOrDefault(t => t.Name == name);
            if (type == null)
            {
                Lua.FromIntPtr(L).PushNil();
            }
            else
            {
                PushObject(L, new TypeProxy { type = type });
            }
            return 1;
        }

        private int getMember(IntPtr L) { return pushMember(L, GetLuaObject(L, 1), false); }

        private int getStatic(IntPtr L) { return pushMember(L, ((TypeProxy)GetLuaObject(L, 1)).type, true); }

        private int pushMember(IntPtr L, object target, bool isStatic)
        {
            Lua lua = Lua.FromIntPtr(L);
            Type type = isStatic ? (Type)target : target.GetType();
            string name = GetString(L, 2);
            BindingFlags flags = BindingFlags.Public | BindingFlags.FlattenHierarchy | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            FieldInfo field = type.GetField(name, flags);
            PropertyInfo property = field == null ? type.GetProperties(flags).FirstOrDefault(p => p.Name == name && p.GetIndexParameters().Length == 0) : null;
            if (field != null || property != null)
            {
                object owner = isStatic ? null : target;
                Push(L, field != null ? field.GetValue(owner) : property.GetValue(owner));
                return 1;
            }
            if (type.GetMethods(flags).Any(m => m.Name == name))
            {
                string key = type.FullName + (isStatic ? "." : ":") + name;
                int id;
                if (!memberFunctions.TryGetValue(key, out id))
                {
                    functions.Add(state => callMethod(state, type, name, isStatic));
                    id = functions.Count - 1;
                    memberFunctions[key] = id;
                }
                pushFunctionId(id);
                return 1;
            }
            lua.PushNil();
            return 1;
        }

        private int setMember(IntPtr L)
        {
            object target = GetLuaObject(L, 1);
            string name = GetString(L, 2);
            FieldInfo field = target.GetType().GetField(name);
            PropertyInfo property = target.GetType().GetProperty(name);
            if (field != null)
            {
                field.SetValue(target, toType(L, 3, field.FieldType));
            }
            else if (property != null && property.CanWrite)
            {
                property.SetValue(target, toType(L, 3, property.PropertyType));
            }
            else
            {
                LuaDLL.luaL_error(L, "unknown member name " + name);
            }
            return 0;
        }

        private int construct(IntPtr L)
        {
            Type type = ((TypeProxy)GetLuaObject(L, 1)).type;
            object[] args;
            MethodBase ctor = pick(L, type.GetConstructors(), 2, out args);
            if (ctor == null)
            {
                LuaDLL.luaL_error(L, "no constructor of " + type.Name + " takes these arguments");
            }
            PushObject(L, ((ConstructorInfo)ctor).Invoke(args));
            return 1;
        }

        private int callMethod(IntPtr L, Type type, string name, bool isStatic)
        {
            BindingFlags flags = BindingFlags.Public | BindingFlags.FlattenHierarchy | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            object target = isStatic ? null : GetLuaObject(L, 1);
            if (!isStatic && !type.IsInstanceOfType(target))
            {
                LuaDLL.luaL_error(L, "method " + name + " needs its object: call it with ':'");
            }
            object[] args;
            MethodBase method = pick(L, type.GetMethods(flags).Where(m => m.Name == name && !m.IsGenericMethodDefinition).ToArray(), isStatic ? 1 : 2, out args);
            if (method == null)
            {
                LuaDLL.luaL_error(L, "no overload of " + name + " takes these arguments");
            }
            object result = method.Invoke(target, args);
            if (((MethodInfo)method).ReturnType == typeof(void))
            {
                return 0;
            }
            Push(L, result);
            return 1;
        }

        /// <summary>The overload whose parameters fit the arguments from index first on, by count and Lua type.</summary>
        private static MethodBase pick(IntPtr L, MethodBase[] candidates, int first, out object[] args)
        {
            Lua lua = Lua.FromIntPtr(L);
            int count = lua.GetTop() - first + 1;
            MethodBase best = null;
            int bestScore = -1;
            foreach (MethodBase m in candidates)
            {
                ParameterInfo[] ps = m.GetParameters();
                // Only overloads with exactly as many parameters as arguments are scored, so a
                // params array gets no match here, whereas LuaInterface's matching accepts one.
                if (ps.Length != count)
                {
                    continue;
                }
                int score = 0;
                for (int i = 0; i < count && score >= 0; i++)
                {
                    int fit = fits(lua, first + i, ps[i].ParameterType);
                    score = fit < 0 ? -1 : score + fit;
                }
                if (score > bestScore)
                {
                    best = m;
                    bestScore = score;
                }
            }
            args = best == null ? null : best.GetParameters().Select((p, i) => toType(L, first + i, p.ParameterType)).ToArray();
            return best;
        }

        /// <summary>How well the Lua value fits the type: -1 not at all, 1 as an object, 2 by its own kind.</summary>
        private static int fits(Lua lua, int index, Type type)
        {
            bool isObject = type == typeof(object);
            switch (lua.Type(index))
            {
                case LuaType.Nil:
                    return !type.IsValueType || Nullable.GetUnderlyingType(type) != null ? 1 : -1;
                case LuaType.Number:
                    return type.IsPrimitive && type != typeof(bool) && type != typeof(char) || type.IsEnum ? 2 : (isObject ? 1 : -1);
                case LuaType.String:
                    return type == typeof(string) ? 2 : (isObject ? 1 : -1);
                case LuaType.Boolean:
                    return type == typeof(bool) ? 2 : (isObject ? 1 : -1);
                case LuaType.Table:
                    return type.IsArray ? 2 : (isObject ? 1 : -1);
                case LuaType.UserData:
                    object o = GetLuaObject(lua.Handle, index);
                    return o != null && type.IsInstanceOfType(o) ? (isObject ? 1 : 2) : -1;
            }
            return -1;
        }

        private static object toType(IntPtr L, int index, Type type)
        {
            Lua lua = Lua.FromIntPtr(L);
            switch (lua.Type(index))
            {
                case LuaType.Number:
                    double d = lua.ToNumber(index);
                    if (type.IsEnum)
                    {
                        return Enum.ToObject(type, (long)d);
                    }
                    // Only int, long and float parameters get a converted number; any other
                    // numeric type, such as byte or short, is handed a double, whereas
                    // LuaInterface converts to each numeric type.
                    switch (Type.GetTypeCode(type))
                    {
                        case TypeCode.Int32: return (int)d;
                        case TypeCode.Int64: return (long)d;
                        case TypeCode.Single: return (float)d;
                    }
                    return d;
                case LuaType.Table:
                    return toArray(L, index, type.IsArray ? type : typeof(object[]));
            }
            return GetVarObject(L, index);
        }
    }
}
