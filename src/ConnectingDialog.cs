/// <summary>
/// Adds no members; all of its behaviour comes from TimedDialog.
/// </summary>
public class ConnectingDialog : TimedDialog
{
    
}
