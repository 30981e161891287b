/*
 * Exposes Battle.OnceData to Lua scripts through the LuaInterface binding layer. Register builds a
 * method table and a field table of getter/setter pairs and passes both to
 * LuaScriptMgr.RegisterLib under the name "Battle.OnceData". Once registered, Lua code can
 * construct instances, read and write their fields, and call create, getWriter, parseData and
 * ToString. Every callback receives only the Lua state pointer, reads its arguments from the Lua
 * stack, and returns how many values it pushed back. All field getters and setters share one
 * guard: stack slot 1 must resolve to a Battle.OnceData, or a Lua error is raised whose message
 * depends on whether slot 1 was a table.
 */
using System;
using LuaInterface;

public class Battle_OnceDataWrap
{
	/// <summary>
	/// Holds no state; every binding member is static and works only on the Lua stack it is given.
	/// </summary>
	public Battle_OnceDataWrap()
	{
	}

	/// <summary>
	/// Cached Type object that GetClassType hands to Lua, so scripts can get the CLR type without a
	/// lookup by name.
	/// </summary>
	private static Type classType = typeof(Battle.OnceData);

	/// <summary>
	/// Binds the Lua-visible names in regs and fields to the static callbacks below. The string on
	/// each entry is what scripts use. Renaming a C# callback does not affect Lua, but changing a
	/// string breaks any script that uses the old name.
	/// </summary>
	public static void Register(IntPtr L)
	{
		// "New" maps to the argument-checked constructor and "create" to the static factory, so
		// Lua has two separate ways to get an instance. "__tostring" is the metamethod used by
		// Lua's tostring(), while "ToString" is an explicit method call that requires self.
		LuaMethod[] regs = new LuaMethod[]
		{
		new LuaMethod("create", create),
		new LuaMethod("getWriter", getWriter),
		new LuaMethod("parseData", parseData),
		new LuaMethod("ToString", ToString),
		new LuaMethod("New", _CreateBattle_OnceData),
		new LuaMethod("GetClassType", GetClassType),
		new LuaMethod("__tostring", Lua_ToString),
	};

		// Twenty fields, each pairing a getter with a setter. Adding a member to Battle.OnceData
		// makes it visible to Lua only after a get_/set_ pair is written and listed here with its
		// Lua name.
		LuaField[] fields = new LuaField[]
		{
			new LuaField("attackId", get_attackId, set_attackId),
			new LuaField("assistAttackId", get_assistAttackId, set_assistAttackId),
			new LuaField("assistAttackId2", get_assistAttackId2, set_assistAttackId2),
			new LuaField("targetType", get_targetType, set_targetType),
			new LuaField("beforeAttackHp", get_beforeAttackHp, set_beforeAttackHp),
			new LuaField("hp", get_hp, set_hp),
			new LuaField("beforeAttackAnger", get_beforeAttackAnger, set_beforeAttackAnger),
			new LuaField("anger", get_anger, set_anger),
			new LuaField("skillId", get_skillId, set_skillId),
			new LuaField("skillPic", get_skillPic, set_skillPic),
			new LuaField("nextAttackId", get_nextAttackId, set_nextAttackId),
			new LuaField("superSkillType", get_superSkillType, set_superSkillType),
			new LuaField("skillEffectType", get_skillEffectType, set_skillEffectType),
			new LuaField("removeList", get_removeList, set_removeList),
			new LuaField("damageList", get_damageList, set_damageList),
			new LuaField("hitList", get_hitList, set_hitList),
			new LuaField("otherList", get_otherList, set_otherList),
			new LuaField("isAlive", get_isAlive, set_isAlive),
			new LuaField("suckValue", get_suckValue, set_suckValue),
			new LuaField("delay", get_delay, set_delay),
		};

		// Registers the library with System.Object passed as the base type, alongside the method
		// and field tables built above.
		LuaScriptMgr.RegisterLib(L, "Battle.OnceData", typeof(Battle.OnceData), regs, fields, typeof(System.Object));
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int _CreateBattle_OnceData(IntPtr L)
	{
		// lua_gettop gives the number of arguments Lua passed to New, because the callback's stack
		// holds only those arguments.
		int count = LuaDLL.lua_gettop(L);

		// Only the zero-argument form is accepted: OnceData.New() pushes a fresh object, while
		// OnceData.New(1) falls through to the error branch.
		if (count == 0)
		{
			Battle.OnceData obj = new Battle.OnceData();
			LuaScriptMgr.PushObject(L, obj);
			return 1;
		}
		else
		{
			// luaL_error does not return normally in the Lua C API, so the following return 0 only
			// satisfies the C# compiler.
			LuaDLL.luaL_error(L, "invalid arguments to method: Battle.OnceData.New");
			return 0;
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetClassType(IntPtr L)
	{
		// One value is pushed, so the callback reports one result.
		LuaScriptMgr.Push(L, classType);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_attackId(IntPtr L)
	{
        // For field access Lua passes the indexed object in slot 1. GetLuaObject resolves it back
        // to the CLR object, giving null when nothing maps to it.
        object obj = LuaScriptMgr.GetLuaObject(L, 1);
		Battle.OnceData o = (Battle.OnceData)obj;

		// The guard raises a Lua error before o is dereferenced. Because luaL_error does not
		// return, the Push below is reached only with a non-null object.
		if(o == null) 
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
            
		    // A plain Lua table in slot 1 means the name was looked up on something that is not a
		    // wrapped object, so it is reported as an unknown member. Any other type, such as nil,
		    // gets the nil-index message.
		    if (types == LuaTypes.LUA_TTABLE) 
		 	   LuaDLL.luaL_error(L, "unknown member name attackId");
			else
		 	   LuaDLL.luaL_error(L, "attempt to index attackId on a nil value");
		}

		// Pushes the field's current value. Reads are live, so a change from C# shows up on the
		// next Lua read.
		LuaScriptMgr.Push(L, o.attackId);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_assistAttackId(IntPtr L)
	{
        object obj = LuaScriptMgr.GetLuaObject(L, 1);
		Battle.OnceData o = (Battle.OnceData)obj;

		if(o == null) 
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
            
		    if (types == LuaTypes.LUA_TTABLE) 
		 	   LuaDLL.luaL_error(L, "unknown member name assistAttackId");
			else
		 	   LuaDLL.luaL_error(L, "attempt to index assistAttackId on a nil value");
		}

		// Same guard-then-push pattern as get_attackId; only the field and the names in the
		// messages differ.
		LuaScriptMgr.Push(L, o.assistAttackId);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_assistAttackId2(IntPtr L)
	{
        object obj = LuaScriptMgr.GetLuaObject(L, 1);
		Battle.OnceData o = (Battle.OnceData)obj;

		if(o == null) 
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
            
		    if (types == LuaTypes.LUA_TTABLE) 
		 	   LuaDLL.luaL_error(L, "unknown member name assistAttackId2");
			else
		 	   LuaDLL.luaL_error(L, "attempt to index assistAttackId2 on a nil value");
		}

		LuaScriptMgr.Push(L, o.assistAttackId2);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_targetType(IntPtr L)
	{
        object obj = LuaScriptMgr.GetLuaObject(L, 1);
		Battle.OnceData o = (Battle.OnceData)obj;

		if(o == null) 
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
            
		    if (types == LuaTypes.LUA_TTABLE) 
		 	   LuaDLL.luaL_error(L, "unknown member name targetType");
			else
		 	   LuaDLL.luaL_error(L, "attempt to index targetType on a nil value");
		}

		// Pushes targetType under the same guard; set_targetType below stores it as Int32.
		LuaScriptMgr.Push(L, o.targetType);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_beforeAttackHp(IntPtr L)
	{
        object obj = LuaScriptMgr.GetLuaObject(L, 1);
		Battle.OnceData o = (Battle.OnceData)obj;

		if(o == null) 
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
            
		    if (types == LuaTypes.LUA_TTABLE) 
		 	   LuaDLL.luaL_error(L, "unknown member name beforeAttackHp");
			else
		 	   LuaDLL.luaL_error(L, "attempt to index beforeAttackHp on a nil value");
		}

		// beforeAttackHp is written as Int64 by its setter. On the Lua side it comes back as a Lua
		// number.
		LuaScriptMgr.Push(L, o.beforeAttackHp);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_hp(IntPtr L)
	{
        object obj = LuaScriptMgr.GetLuaObject(L, 1);
		Battle.OnceData o = (Battle.OnceData)obj;

		if(o == null) 
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
            
		    if (types == LuaTypes.LUA_TTABLE) 
		 	   LuaDLL.luaL_error(L, "unknown member name hp");
			else
		 	   LuaDLL.luaL_error(L, "attempt to index hp on a nil value");
		}

		// hp follows the same Int64 path as beforeAttackHp.
		LuaScriptMgr.Push(L, o.hp);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_beforeAttackAnger(IntPtr L)
	{
        object obj = LuaScriptMgr.GetLuaObject(L, 1);
		Battle.OnceData o = (Battle.OnceData)obj;

		if(o == null) 
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
            
		    if (types == LuaTypes.LUA_TTABLE) 
		 	   LuaDLL.luaL_error(L, "unknown member name beforeAttackAnger");
			else
		 	   LuaDLL.luaL_error(L, "attempt to index beforeAttackAnger on a nil value");
		}

		LuaScriptMgr.Push(L, o.beforeAttackAnger);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_anger(IntPtr L)
	{
        object obj = LuaScriptMgr.GetLuaObject(L, 1);
		Battle.OnceData o = (Battle.OnceData)obj;

		if(o == null) 
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
            
		    if (types == LuaTypes.LUA_TTABLE) 
		 	   LuaDLL.luaL_error(L, "unknown member name anger");
			else
		 	   LuaDLL.luaL_error(L, "attempt to index anger on a nil value");
		}

		// anger is written as Int32 by set_anger, unlike the Int64 hp fields.
		LuaScriptMgr.Push(L, o.anger);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_skillId(IntPtr L)
	{
        object obj = LuaScriptMgr.GetLuaObject(L, 1);
		Battle.OnceData o = (Battle.OnceData)obj;

		if(o == null) 
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
            
		    if (types == LuaTypes.LUA_TTABLE) 
		 	   LuaDLL.luaL_error(L, "unknown member name skillId");
			else
		 	   LuaDLL.luaL_error(L, "attempt to index skillId on a nil value");
		}

		// skillId is written as Int64 by its setter, unlike the other id fields, which are Int32.
		LuaScriptMgr.Push(L, o.skillId);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_skillPic(IntPtr L)
	{
        object obj = LuaScriptMgr.GetLuaObject(L, 1);
		Battle.OnceData o = (Battle.OnceData)obj;

		if(o == null) 
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
            
		    if (types == LuaTypes.LUA_TTABLE) 
		 	   LuaDLL.luaL_error(L, "unknown member name skillPic");
			else
		 	   LuaDLL.luaL_error(L, "attempt to index skillPic on a nil value");
		}

		// skillPic is the only string field; its setter reads slot 3 with GetString.
		LuaScriptMgr.Push(L, o.skillPic);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_nextAttackId(IntPtr L)
	{
        object obj = LuaScriptMgr.GetLuaObject(L, 1);
		Battle.OnceData o = (Battle.OnceData)obj;

		if(o == null) 
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
            
		    if (types == LuaTypes.LUA_TTABLE) 
		 	   LuaDLL.luaL_error(L, "unknown member name nextAttackId");
			else
		 	   LuaDLL.luaL_error(L, "attempt to index nextAttackId on a nil value");
		}

		// nextAttackId is read under the same guard as the other fields.
		LuaScriptMgr.Push(L, o.nextAttackId);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_superSkillType(IntPtr L)
	{
        object obj = LuaScriptMgr.GetLuaObject(L, 1);
		Battle.OnceData o = (Battle.OnceData)obj;

		if(o == null) 
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
            
		    if (types == LuaTypes.LUA_TTABLE) 
		 	   LuaDLL.luaL_error(L, "unknown member name superSkillType");
			else
		 	   LuaDLL.luaL_error(L, "attempt to index superSkillType on a nil value");
		}

		LuaScriptMgr.Push(L, o.superSkillType);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_skillEffectType(IntPtr L)
	{
        object obj = LuaScriptMgr.GetLuaObject(L, 1);
		Battle.OnceData o = (Battle.OnceData)obj;

		if(o == null) 
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
            
		    if (types == LuaTypes.LUA_TTABLE) 
		 	   LuaDLL.luaL_error(L, "unknown member name skillEffectType");
			else
		 	   LuaDLL.luaL_error(L, "attempt to index skillEffectType on a nil value");
		}

		LuaScriptMgr.Push(L, o.skillEffectType);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_removeList(IntPtr L)
	{
        object obj = LuaScriptMgr.GetLuaObject(L, 1);
		Battle.OnceData o = (Battle.OnceData)obj;

		if(o == null) 
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
            
		    if (types == LuaTypes.LUA_TTABLE) 
		 	   LuaDLL.luaL_error(L, "unknown member name removeList");
			else
		 	   LuaDLL.luaL_error(L, "attempt to index removeList on a nil value");
		}

		// The list fields use PushArray rather than Push, so Lua receives the array handled as an
		// array by the binding rather than through the scalar overloads.
		LuaScriptMgr.PushArray(L, o.removeList);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_damageList(IntPtr L)
	{
        object obj = LuaScriptMgr.GetLuaObject(L, 1);
		Battle.OnceData o = (Battle.OnceData)obj;

		if(o == null) 
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
            
		    if (types == LuaTypes.LUA_TTABLE) 
		 	   LuaDLL.luaL_error(L, "unknown member name damageList");
			else
		 	   LuaDLL.luaL_error(L, "attempt to index damageList on a nil value");
		}

		// damageList is pushed the same way; its setter expects Battle.BuffDamageData elements.
		LuaScriptMgr.PushArray(L, o.damageList);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_hitList(IntPtr L)
	{
        object obj = LuaScriptMgr.GetLuaObject(L, 1);
		Battle.OnceData o = (Battle.OnceData)obj;

		if(o == null) 
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
            
		    if (types == LuaTypes.LUA_TTABLE) 
		 	   LuaDLL.luaL_error(L, "unknown member name hitList");
			else
		 	   LuaDLL.luaL_error(L, "attempt to index hitList on a nil value");
		}

		// hitList and otherList both hold Battle.TargetData according to their setters.
		LuaScriptMgr.PushArray(L, o.hitList);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_otherList(IntPtr L)
	{
        object obj = LuaScriptMgr.GetLuaObject(L, 1);
		Battle.OnceData o = (Battle.OnceData)obj;

		if(o == null) 
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
            
		    if (types == LuaTypes.LUA_TTABLE) 
		 	   LuaDLL.luaL_error(L, "unknown member name otherList");
			else
		 	   LuaDLL.luaL_error(L, "attempt to index otherList on a nil value");
		}

		LuaScriptMgr.PushArray(L, o.otherList);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_isAlive(IntPtr L)
	{
        object obj = LuaScriptMgr.GetLuaObject(L, 1);
		Battle.OnceData o = (Battle.OnceData)obj;

		if(o == null) 
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
            
		    if (types == LuaTypes.LUA_TTABLE) 
		 	   LuaDLL.luaL_error(L, "unknown member name isAlive");
			else
		 	   LuaDLL.luaL_error(L, "attempt to index isAlive on a nil value");
		}

		// isAlive is a boolean field; its setter reads slot 3 with GetBoolean.
		LuaScriptMgr.Push(L, o.isAlive);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_suckValue(IntPtr L)
	{
        object obj = LuaScriptMgr.GetLuaObject(L, 1);
		Battle.OnceData o = (Battle.OnceData)obj;

		if(o == null) 
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
            
		    if (types == LuaTypes.LUA_TTABLE) 
		 	   LuaDLL.luaL_error(L, "unknown member name suckValue");
			else
		 	   LuaDLL.luaL_error(L, "attempt to index suckValue on a nil value");
		}

		// suckValue is pushed under the same guard; its setter stores it as Int32.
		LuaScriptMgr.Push(L, o.suckValue);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_delay(IntPtr L)
	{
        object obj = LuaScriptMgr.GetLuaObject(L, 1);
		Battle.OnceData o = (Battle.OnceData)obj;

		if(o == null) 
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
            
		    if (types == LuaTypes.LUA_TTABLE) 
		 	   LuaDLL.luaL_error(L, "unknown member name delay");
			else
		 	   LuaDLL.luaL_error(L, "attempt to index delay on a nil value");
		}

		// delay is the last registered field and follows the same pattern.
		LuaScriptMgr.Push(L, o.delay);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_attackId(IntPtr L)
	{
        // Setters run with the Lua assignment obj.field = value on the stack as (obj, key, value).
        // Slot 1 is the object, slot 2 the field name (unused here, because each setter is bound
        // to one field), and slot 3 the new value.
        object obj = LuaScriptMgr.GetLuaObject(L, 1);
		Battle.OnceData o = (Battle.OnceData)obj;

		if(o == null) 
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
            
		    if (types == LuaTypes.LUA_TTABLE) 
		 	   LuaDLL.luaL_error(L, "unknown member name attackId");
			else
		 	   LuaDLL.luaL_error(L, "attempt to index attackId on a nil value");
		}

		// GetNumber yields a Lua number (a double), and the cast to Int32 truncates toward zero:
		// 3.9 becomes 3 and -2.5 becomes -2. Nothing is pushed, so the setter returns 0.
		o.attackId = (System.Int32)LuaScriptMgr.GetNumber(L, 3);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_assistAttackId(IntPtr L)
	{
        object obj = LuaScriptMgr.GetLuaObject(L, 1);
		Battle.OnceData o = (Battle.OnceData)obj;

		if(o == null) 
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
            
		    if (types == LuaTypes.LUA_TTABLE) 
		 	   LuaDLL.luaL_error(L, "unknown member name assistAttackId");
			else
		 	   LuaDLL.luaL_error(L, "attempt to index assistAttackId on a nil value");
		}

		// Same Int32 truncation as attackId; a fractional Lua value loses its fraction silently.
		o.assistAttackId = (System.Int32)LuaScriptMgr.GetNumber(L, 3);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_assistAttackId2(IntPtr L)
	{
        object obj = LuaScriptMgr.GetLuaObject(L, 1);
		Battle.OnceData o = (Battle.OnceData)obj;

		if(o == null) 
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
            
		    if (types == LuaTypes.LUA_TTABLE) 
		 	   LuaDLL.luaL_error(L, "unknown member name assistAttackId2");
			else
		 	   LuaDLL.luaL_error(L, "attempt to index assistAttackId2 on a nil value");
		}

		o.assistAttackId2 = (System.Int32)LuaScriptMgr.GetNumber(L, 3);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_targetType(IntPtr L)
	{
        object obj = LuaScriptMgr.GetLuaObject(L, 1);
		Battle.OnceData o = (Battle.OnceData)obj;

		if(o == null) 
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
            
		    if (types == LuaTypes.LUA_TTABLE) 
		 	   LuaDLL.luaL_error(L, "unknown member name targetType");
			else
		 	   LuaDLL.luaL_error(L, "attempt to index targetType on a nil value");
		}

		// targetType also goes through the Int32 cast, so any range it is meant to keep is not
		// checked here.
		o.targetType = (System.Int32)LuaScriptMgr.GetNumber(L, 3);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_beforeAttackHp(IntPtr L)
	{
        object obj = LuaScriptMgr.GetLuaObject(L, 1);
		Battle.OnceData o = (Battle.OnceData)obj;

		if(o == null) 
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
            
		    if (types == LuaTypes.LUA_TTABLE) 
		 	   LuaDLL.luaL_error(L, "unknown member name beforeAttackHp");
			else
		 	   LuaDLL.luaL_error(L, "attempt to index beforeAttackHp on a nil value");
		}

		// Cast to Int64. The value arrives as a double, so integers above 2^53 have already lost
		// precision: 9007199254740993 from Lua is stored as 9007199254740992.
		o.beforeAttackHp = (System.Int64)LuaScriptMgr.GetNumber(L, 3);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_hp(IntPtr L)
	{
        object obj = LuaScriptMgr.GetLuaObject(L, 1);
		Battle.OnceData o = (Battle.OnceData)obj;

		if(o == null) 
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
            
		    if (types == LuaTypes.LUA_TTABLE) 
		 	   LuaDLL.luaL_error(L, "unknown member name hp");
			else
		 	   LuaDLL.luaL_error(L, "attempt to index hp on a nil value");
		}

		// hp uses the same Int64 cast and has the same double-precision limit as beforeAttackHp.
		o.hp = (System.Int64)LuaScriptMgr.GetNumber(L, 3);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_beforeAttackAnger(IntPtr L)
	{
        object obj = LuaScriptMgr.GetLuaObject(L, 1);
		Battle.OnceData o = (Battle.OnceData)obj;

		if(o == null) 
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
            
		    if (types == LuaTypes.LUA_TTABLE) 
		 	   LuaDLL.luaL_error(L, "unknown member name beforeAttackAnger");
			else
		 	   LuaDLL.luaL_error(L, "attempt to index beforeAttackAnger on a nil value");
		}

		// beforeAttackAnger is truncated to Int32 like the other anger field.
		o.beforeAttackAnger = (System.Int32)LuaScriptMgr.GetNumber(L, 3);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_anger(IntPtr L)
	{
        object obj = LuaScriptMgr.GetLuaObject(L, 1);
		Battle.OnceData o = (Battle.OnceData)obj;

		if(o == null) 
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
            
		    if (types == LuaTypes.LUA_TTABLE) 
		 	   LuaDLL.luaL_error(L, "unknown member name anger");
			else
		 	   LuaDLL.luaL_error(L, "attempt to index anger on a nil value");
		}

		// anger takes whatever number Lua sends; no clamping happens in this binding.
		o.anger = (System.Int32)LuaScriptMgr.GetNumber(L, 3);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_skillId(IntPtr L)
	{
        object obj = LuaScriptMgr.GetLuaObject(L, 1);
		Battle.OnceData o = (Battle.OnceData)obj;

		if(o == null) 
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
            
		    if (types == LuaTypes.LUA_TTABLE) 
		 	   LuaDLL.luaL_error(L, "unknown member name skillId");
			else
		 	   LuaDLL.luaL_error(L, "attempt to index skillId on a nil value");
		}

		// skillId is stored as Int64, so large ids keep their magnitude but are still limited by
		// double precision on the way in.
		o.skillId = (System.Int64)LuaScriptMgr.GetNumber(L, 3);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_skillPic(IntPtr L)
	{
        object obj = LuaScriptMgr.GetLuaObject(L, 1);
		Battle.OnceData o = (Battle.OnceData)obj;

		if(o == null) 
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
            
		    if (types == LuaTypes.LUA_TTABLE) 
		 	   LuaDLL.luaL_error(L, "unknown member name skillPic");
			else
		 	   LuaDLL.luaL_error(L, "attempt to index skillPic on a nil value");
		}

		// GetString converts slot 3 to a C# string and replaces skillPic wholesale.
		o.skillPic = LuaScriptMgr.GetString(L, 3);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_nextAttackId(IntPtr L)
	{
        object obj = LuaScriptMgr.GetLuaObject(L, 1);
		Battle.OnceData o = (Battle.OnceData)obj;

		if(o == null) 
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
            
		    if (types == LuaTypes.LUA_TTABLE) 
		 	   LuaDLL.luaL_error(L, "unknown member name nextAttackId");
			else
		 	   LuaDLL.luaL_error(L, "attempt to index nextAttackId on a nil value");
		}

		// nextAttackId is truncated to Int32 like attackId.
		o.nextAttackId = (System.Int32)LuaScriptMgr.GetNumber(L, 3);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_superSkillType(IntPtr L)
	{
        object obj = LuaScriptMgr.GetLuaObject(L, 1);
		Battle.OnceData o = (Battle.OnceData)obj;

		if(o == null) 
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
            
		    if (types == LuaTypes.LUA_TTABLE) 
		 	   LuaDLL.luaL_error(L, "unknown member name superSkillType");
			else
		 	   LuaDLL.luaL_error(L, "attempt to index superSkillType on a nil value");
		}

		// superSkillType is stored through the same Int32 cast as the other type fields.
		o.superSkillType = (System.Int32)LuaScriptMgr.GetNumber(L, 3);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_skillEffectType(IntPtr L)
	{
        object obj = LuaScriptMgr.GetLuaObject(L, 1);
		Battle.OnceData o = (Battle.OnceData)obj;

		if(o == null) 
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
            
		    if (types == LuaTypes.LUA_TTABLE) 
		 	   LuaDLL.luaL_error(L, "unknown member name skillEffectType");
			else
		 	   LuaDLL.luaL_error(L, "attempt to index skillEffectType on a nil value");
		}

		// skillEffectType follows the same Int32 conversion.
		o.skillEffectType = (System.Int32)LuaScriptMgr.GetNumber(L, 3);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_removeList(IntPtr L)
	{
        object obj = LuaScriptMgr.GetLuaObject(L, 1);
		Battle.OnceData o = (Battle.OnceData)obj;

		if(o == null) 
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
            
		    if (types == LuaTypes.LUA_TTABLE) 
		 	   LuaDLL.luaL_error(L, "unknown member name removeList");
			else
		 	   LuaDLL.luaL_error(L, "attempt to index removeList on a nil value");
		}

		// GetArrayObject converts the Lua value in slot 3 into a Battle.BuffRemoveInfo array and
		// assigns that array reference, replacing the whole list rather than editing elements in
		// place.
		o.removeList = LuaScriptMgr.GetArrayObject<Battle.BuffRemoveInfo>(L, 3);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_damageList(IntPtr L)
	{
        object obj = LuaScriptMgr.GetLuaObject(L, 1);
		Battle.OnceData o = (Battle.OnceData)obj;

		if(o == null) 
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
            
		    if (types == LuaTypes.LUA_TTABLE) 
		 	   LuaDLL.luaL_error(L, "unknown member name damageList");
			else
		 	   LuaDLL.luaL_error(L, "attempt to index damageList on a nil value");
		}

		// Same whole-array replacement, with Battle.BuffDamageData as the element type.
		o.damageList = LuaScriptMgr.GetArrayObject<Battle.BuffDamageData>(L, 3);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_hitList(IntPtr L)
	{
        object obj = LuaScriptMgr.GetLuaObject(L, 1);
		Battle.OnceData o = (Battle.OnceData)obj;

		if(o == null) 
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
            
		    if (types == LuaTypes.LUA_TTABLE) 
		 	   LuaDLL.luaL_error(L, "unknown member name hitList");
			else
		 	   LuaDLL.luaL_error(L, "attempt to index hitList on a nil value");
		}

		// hitList is rebuilt from slot 3 as a Battle.TargetData array.
		o.hitList = LuaScriptMgr.GetArrayObject<Battle.TargetData>(L, 3);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_otherList(IntPtr L)
	{
        object obj = LuaScriptMgr.GetLuaObject(L, 1);
		Battle.OnceData o = (Battle.OnceData)obj;

		if(o == null) 
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
            
		    if (types == LuaTypes.LUA_TTABLE) 
		 	   LuaDLL.luaL_error(L, "unknown member name otherList");
			else
		 	   LuaDLL.luaL_error(L, "attempt to index otherList on a nil value");
		}

		// otherList uses the same element type and conversion as hitList.
		o.otherList = LuaScriptMgr.GetArrayObject<Battle.TargetData>(L, 3);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_isAlive(IntPtr L)
	{
        object obj = LuaScriptMgr.GetLuaObject(L, 1);
		Battle.OnceData o = (Battle.OnceData)obj;

		if(o == null) 
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
            
		    if (types == LuaTypes.LUA_TTABLE) 
		 	   LuaDLL.luaL_error(L, "unknown member name isAlive");
			else
		 	   LuaDLL.luaL_error(L, "attempt to index isAlive on a nil value");
		}

		// GetBoolean reads slot 3 as the new isAlive value.
		o.isAlive = LuaScriptMgr.GetBoolean(L, 3);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_suckValue(IntPtr L)
	{
        object obj = LuaScriptMgr.GetLuaObject(L, 1);
		Battle.OnceData o = (Battle.OnceData)obj;

		if(o == null) 
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
            
		    if (types == LuaTypes.LUA_TTABLE) 
		 	   LuaDLL.luaL_error(L, "unknown member name suckValue");
			else
		 	   LuaDLL.luaL_error(L, "attempt to index suckValue on a nil value");
		}

		// suckValue is truncated to Int32 like the other counters.
		o.suckValue = (System.Int32)LuaScriptMgr.GetNumber(L, 3);
		return 0;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_delay(IntPtr L)
	{
        object obj = LuaScriptMgr.GetLuaObject(L, 1);
		Battle.OnceData o = (Battle.OnceData)obj;

		if(o == null) 
		{
		    LuaTypes types = LuaDLL.lua_type(L, 1);
            
		    if (types == LuaTypes.LUA_TTABLE) 
		 	   LuaDLL.luaL_error(L, "unknown member name delay");
			else
		 	   LuaDLL.luaL_error(L, "attempt to index delay on a nil value");
		}

		// delay is stored as Int32, so a fractional delay from Lua loses its fraction.
		o.delay = (System.Int32)LuaScriptMgr.GetNumber(L, 3);
		return 0;
	}


	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Lua_ToString(IntPtr L)
	{
		// Unlike ToString, this metamethod checks neither the argument count nor the type. An
		// unresolvable slot 1 gives the fixed text "Table: Battle.OnceData" instead of an error,
		// so tostring() on such a value does not raise.
		object obj = LuaScriptMgr.GetLuaObject(L, 1);

		if (obj != null)
			LuaScriptMgr.Push(L, obj.ToString());
		else
			LuaScriptMgr.Push(L, "Table: Battle.OnceData");
        
		return 1;
	}
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ToString(IntPtr L)
	{
        // CheckArgsCount enforces exactly one argument, the self object used by a colon call.
        // GetNetObjectSelf casts slot 1 to the named type, and the type name is passed along for
        // its error message.
        LuaScriptMgr.CheckArgsCount(L, 1);        
		Battle.OnceData obj = (Battle.OnceData)LuaScriptMgr.GetNetObjectSelf(L, 1, "Battle.OnceData");
		// Delegates to Battle.OnceData.ToString, so whatever that override returns is what Lua
		// receives.
		string o = obj.ToString();
		LuaScriptMgr.Push(L, o);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int create(IntPtr L)
	{
        // Zero arguments are required because create is a static factory. It goes through
        // Battle.OnceData.create rather than the parameterless constructor that New uses, so the
        // two can yield differently prepared objects.
        LuaScriptMgr.CheckArgsCount(L, 0);
		var o = Battle.OnceData.create();
		LuaScriptMgr.PushObject(L, o);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int getWriter(IntPtr L)
	{
        // getWriter needs self in slot 1. Its result is pushed with PushObject as an object
        // reference for Lua to use.
        LuaScriptMgr.CheckArgsCount(L, 1);        
		Battle.OnceData obj = (Battle.OnceData)LuaScriptMgr.GetNetObjectSelf(L, 1, "Battle.OnceData");
		var o = obj.getWriter();
		LuaScriptMgr.PushObject(L, o);
		return 1;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int parseData(IntPtr L)
	{
        // parseData needs only self; it returns nothing, so the callback pushes nothing and
        // reports zero results.
        LuaScriptMgr.CheckArgsCount(L, 1);        
		Battle.OnceData obj = (Battle.OnceData)LuaScriptMgr.GetNetObjectSelf(L, 1, "Battle.OnceData");
		obj.parseData();
		return 0;
	}


}
