using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// Finds instance methods by name (any access, from the given type up through its bases) and
	/// builds typed delegates for them.
	/// </summary>
	public static class MethodCacheAttributeHelpers
	{
		private static ConcurrentDictionary<Tuple<Type, string, int>, MethodInfo> methods = new ConcurrentDictionary<Tuple<Type, string, int>, MethodInfo>();

		/// <summary>
		/// The most derived instance method with that name and parameter count (-1: any count), or
		/// null.
		/// </summary>
		public static MethodInfo FindMethod(Type type, string methodName, int parameterCount)
		{
			return methods.GetOrAdd(Tuple.Create(type, methodName, parameterCount), key =>
			{
				for (Type t = key.Item1; t != null; t = t.BaseType)
				{
					var method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == key.Item2 && !m.ContainsGenericParameters && (key.Item3 < 0 || m.GetParameters().Length == key.Item3));
					if (method != null)
						return method;
				}
				return null;
			});
		}

		/// <summary>
		/// Invokes the method, rethrowing the method's own exception rather than the reflection
		/// wrapper.
		/// </summary>
		public static object Invoke(MethodInfo method, object target, params object[] args)
		{
			try
			{
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		/// <summary>
		/// Finds the method whose parameters follow the delegate's first (instance) parameter and
		/// wraps it into cache; returns false, leaving cache null, when there is none.
		/// </summary>
		public static bool GetMethod<TDelegate>(Type type, Type[] parameterTypes, string methodName, ref TDelegate cache) where TDelegate : class
		{
			int count = typeof(TDelegate).GetMethod("Invoke").GetParameters().Length - 1;
			MethodInfo method = parameterTypes == null
				? FindMethod(type, methodName, count)
				: type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, parameterTypes, null);
			if (method == null)
				return false;
			GenerateMethodWrapper(type, ref cache, method);
			return true;
		}

		public static TDelegate GenerateMethodWrapper<TDelegate>(Type declaringType, ref TDelegate cache, MethodInfo method) where TDelegate : class
		{
			if (cache == null)
			{
				MethodInfo invoke = typeof(TDelegate).GetMethod("Invoke");
				ParameterExpression[] parameters = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
				int first = method.IsStatic ? 0 : 1;
				Expression instance = method.IsStatic ? null : Expression.Convert(parameters[0], method.DeclaringType ?? declaringType);
				var args = method.GetParameters().Select((p, i) => (Expression)Expression.Convert(parameters[i + first], p.ParameterType));
				Expression body = Expression.Call(instance, method, args);
				if (invoke.ReturnType != typeof(void) && body.Type != invoke.ReturnType)
					body = Expression.Convert(body, invoke.ReturnType);
				cache = Expression.Lambda<TDelegate>(body, parameters).Compile();
			}
			return cache;
		}
	}
}
