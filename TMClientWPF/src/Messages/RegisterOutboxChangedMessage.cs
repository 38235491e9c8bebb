namespace TMClientWPF.Messages
{
    // Fires after the outbox runner pops a record. The RegisterViewModel listens for
    // this to reload its open record from disk — the registration grid worker has
    // been saving every ~5.5 s and would otherwise clobber the outbox runner's
    // markdown if we reloaded on FilesUploadedToTGMMessage alone.
    public class RegisterOutboxChangedMessage
    {
    }
}
