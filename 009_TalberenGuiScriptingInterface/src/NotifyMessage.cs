/*
 * Data contract with two flags, Notify and Close, that the callback passes by reference, so either
 * side may set them.
 */
using System.Runtime.Serialization;

namespace Talberen.GuiScriptingInterface
{
	[DataContract]
	public class NotifyMessage
    {

        
	    private bool _notify;
        
	    private bool _close;

        

	    [DataMember]
	    public bool Notify
	    {
	        get { return _notify; }
	        set { _notify = value; }
	    }

	    [DataMember]
	    public bool Close
	    {
	        get { return _close; }
	        set { _close = value; }
	    }
	}
}
