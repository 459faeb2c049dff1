/*
 * Contract for objects that add themselves to a Rhino document with given attributes, or replace a
 * referenced object, returning the resulting objects.
 */
using RMA.Rhino;
using RMA.OpenNURBS;
using Weaverbird.Storage;

namespace Weaverbird.DotNetSdkSupport
{
    public interface IOnBakeable
    {
        IRhinoObject[] AddInDoc(MRhinoDoc doc, IOn3dmObjectAttributes attr);

        IRhinoObject[] ReplaceInDoc(IRhinoObjRef refer, MRhinoDoc doc);
    }
}
