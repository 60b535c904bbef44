using System.Reflection;

namespace Renlevel.Mobile.Tests.Rules;

/// <summary>
/// Stands in for an interface whose answer the test controls (the server's reply, the user's
/// answer to an alert): every call goes to one function of (method name, arguments). A Task result
/// is returned as it is; any other result is wrapped in a completed Task when the method returns one.
/// </summary>
public class Fake<T> : DispatchProxy where T : class
{
    private Func<string, object[], object> _answer;

    public static T Of(Func<string, object[], object> answer)
    {
        var fake = Create<T, Fake<T>>();
        ((Fake<T>)(object)fake)._answer = answer;
        return fake;
    }

    protected override object Invoke(MethodInfo method, object[] args)
    {
        var result = _answer(method.Name, args);
        var type = method.ReturnType;
        if (result is Task || !typeof(Task).IsAssignableFrom(type))
            return result;
        if (!type.IsGenericType)
            return Task.CompletedTask;
        var inner = type.GetGenericArguments()[0];
        result ??= inner.IsValueType ? Activator.CreateInstance(inner) : null;
        return typeof(Task).GetMethod(nameof(Task.FromResult)).MakeGenericMethod(inner).Invoke(null, [result]);
    }
}
