/*
 * Delegate signatures for document object events (add, delete, replace, undelete) and for commands
 * beginning or ending. Replace passes both the old and the new object, and command end also passes
 * the result code.
 */
using RMA.Rhino;

namespace Weaverbird.RhinoIntegration
{
    public delegate void AddObjEventHandler(MRhinoDoc doc, MRhinoObject newObject);

    public delegate void BeginningCommandEventHandler(IRhinoCommand command, IRhinoCommandContext context);

    public delegate void DeleteObjEventHandler(MRhinoDoc doc, MRhinoObject oldObject);

    public delegate void LeavingCommandEventHandler(IRhinoCommand command, IRhinoCommandContext context, IRhinoCommand.result rc);

    public delegate void ReplaceObjEventHandler(MRhinoDoc doc, MRhinoObject oldObject, MRhinoObject newObject);

    public delegate void UndeleteObjEventHandler(MRhinoDoc doc, MRhinoObject newObject);
}
