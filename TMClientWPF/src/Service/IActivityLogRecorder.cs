/*
 * A service contract whose only member starts the activity log recorder.
 */
namespace TMClientWPF.Service;

public interface IActivityLogRecorder : IService
{
    void Start();
}
