namespace TMClientWPF.Service;

/// <summary>
/// Marker of the client's services, handed to view models as an array and picked out with <see cref="ServiceExtensions.Get{T}"/>.
/// </summary>
public interface IService
{
}

public static class ServiceExtensions
{
    /// <summary>The first service of type <typeparamref name="T"/>, or default when none was handed in.</summary>
    public static T Get<T>(this IService[] services) => services.OfType<T>().FirstOrDefault();
}
