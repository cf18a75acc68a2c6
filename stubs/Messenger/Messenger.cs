// Stand-in for the messenger library (the event table that src/Callback.cs and src/MessengerHelper.cs belong to).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Messenger
{
	static Dictionary<string, Delegate> table = new Dictionary<string, Delegate>();
	static MessengerHelper helper;

	static void Add(string name, Delegate d)
	{
		Touch();
		Delegate old;
		table.TryGetValue(name, out old);
		table[name] = Delegate.Combine(old, d);
	}

	static Delegate Get(string name)
	{
		Touch();
		Delegate d;
		table.TryGetValue(name, out d);
		return d;
	}

	// The helper cleans the table on every scene load.
	static void Touch()
	{
		if (!helper) helper = new GameObject("MessengerHelper").AddComponent<MessengerHelper>();
	}

	public static void AddListener(string name, Callback handler) { Add(name, handler); }
	public static void AddListener<T>(string name, Callback<T> handler) { Add(name, handler); }

	public static void Broadcast(string name)
	{
		Callback c = Get(name) as Callback;
		if (c != null) c();
	}

	public static void Broadcast<T>(string name, T arg)
	{
		Callback<T> c = Get(name) as Callback<T>;
		if (c != null) c(arg);
	}

	public static void Cleanup() { table.Clear(); }
}
