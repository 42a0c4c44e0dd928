// Stand-in for the game's natives, reached through the script host library's RDR2.Native.Function.
// Every call is recorded in order (Calls), and answered from Answers: a table of the game's answers, one
// function of the call's arguments per native, which may also fill the call's output arguments. A native
// with no answer returns the type's default. Reset() clears the record and puts the defaults back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace RDR2.Native
{
	public static class Function
	{
		/// <summary>
		/// The handle PLAYER_PED_ID answers with by default.
		/// </summary>
		public const int PlayerPedHandle = 1;

		private static int _lastHandle;

		public static List<NativeCall> Calls { get; } = new List<NativeCall>();

		public static Dictionary<Hash, Func<object[], object>> Answers { get; } = new Dictionary<Hash, Func<object[], object>>();

		static Function()
		{
			Reset();
		}

		/// <summary>
		/// Clears the record and sets the default answers: only those without which the mod cannot reach
		/// its result at all.
		/// </summary>
		public static void Reset()
		{
			lock (Calls) Calls.Clear();
			Answers.Clear();
			_lastHandle = 100;

			// The literal-string native hands back its text: (flags, "LITERAL_STRING", text).
			Answers[Hash._CREATE_VAR_STRING] = args => args[args.Length - 1];
			Answers[Hash.HAS_STREAMED_TEXTURE_DICT_LOADED] = args => true;
			Answers[Hash.HAS_MODEL_LOADED] = args => true;
			Answers[Hash.DOES_ENTITY_EXIST] = args => true;
			Answers[Hash.PLAYER_PED_ID] = args => PlayerPedHandle;
			// The game's ammo type of the revolvers.
			Answers[Hash.GET_PED_AMMO_TYPE_FROM_WEAPON] = args => 0x64356159u;

			foreach (var create in new[] { Hash.CREATE_PED, Hash.CREATE_VEHICLE, Hash.CREATE_PICKUP, Hash.CREATE_CAM_WITH_PARAMS })
				Answers[create] = args => ++_lastHandle;
		}

		public static void Call(Hash hash, params object[] arguments) => Invoke(hash, arguments);

		public static T Call<T>(Hash hash, params object[] arguments) => Convert<T>(Invoke(hash, arguments));

		private static object Invoke(Hash hash, object[] arguments)
		{
			lock (Calls) Calls.Add(new NativeCall(hash, arguments));
			return Answers.TryGetValue(hash, out var answer) ? answer(arguments) : null;
		}

		internal static T Convert<T>(object value)
		{
			if (value == null) return default(T);
			if (value is T result) return result;
			if (typeof(T).IsEnum) return (T)Enum.ToObject(typeof(T), value);
			return (T)System.Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// One native call: the native and the argument values it was given.
	/// </summary>
	public sealed class NativeCall
	{
		public NativeCall(Hash hash, object[] arguments)
		{
			Hash = hash;
			Arguments = arguments;
		}

		public Hash Hash { get; }
		public object[] Arguments { get; }

		/// <summary>
		/// NAME(arg, ...); a native the stand-in has no name for shows as its hash in hex.
		/// </summary>
		public override string ToString() =>
			$"{(Enum.IsDefined(typeof(Hash), Hash) ? Hash.ToString() : $"0x{(ulong)Hash:X16}")}({string.Join(", ", Arguments.Select(Format))})";

		private static string Format(object argument)
		{
			switch (argument)
			{
				case string text: return $"\"{text}\"";
				case OutputArgument output: return $"out {Format(output.Value)}";
				case null: return "null";
				default: return System.Convert.ToString(argument, CultureInfo.InvariantCulture);
			}
		}
	}

	/// <summary>
	/// An argument the native fills, as a pointer argument is filled in the game.
	/// </summary>
	public sealed class OutputArgument
	{
		public OutputArgument()
		{
		}

		public OutputArgument(object value)
		{
			Value = value;
		}

		public object Value { get; set; }

		public T GetResult<T>() => Function.Convert<T>(Value);
	}
}
