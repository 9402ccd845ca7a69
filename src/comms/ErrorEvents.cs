/// <summary>
/// The code of an error the network reports: ErrorCodes' numbers under the network's names, or
/// the code a server reply carried (cast from its int). It is passed on as that int.
/// </summary>
public struct ErrorEvents
{
    public static readonly ErrorEvents NetworkFailed = new ErrorEvents(ErrorCodes.Net);
    public static readonly ErrorEvents ServerSendError = new ErrorEvents(ErrorCodes.GatewayError);
    public static readonly ErrorEvents CommandNotFound = new ErrorEvents(ErrorCodes.CommsQueueError);

    private readonly int code;

    private ErrorEvents(int code)
    {
        this.code = code;
    }

    public static explicit operator ErrorEvents(int code)
    {
        return new ErrorEvents(code);
    }

    public static implicit operator int(ErrorEvents errorEvent)
    {
        return errorEvent.code;
    }
}
