using RMA.Rhino;

/// <summary>
/// Base for commands that work on breps. A subclass writes its whole run in RunCommand, which the
/// host reaches through WbCommandBase.RunCommand and ExecuteCommand, so its failures are reported
/// as every command's are.
/// </summary>
public abstract class WbBrepCommandBase : WbCommandBase
{
	internal override IRhinoCommand.result ExecuteCommand(IRhinoCommandContext context)
	{
		return RunCommand(context);
	}

	internal new abstract IRhinoCommand.result RunCommand(IRhinoCommandContext context);
}
