/*
 * Serializes the request's "presentid" into JSON and passes it to SendCall under the
 * PRESENTBOXRECV method ID, with PresentBoxRecvReceive as the callback; the return value comes
 * from SendCall.
 */
using MiniJSON;
using UnityEngine;
using System.Collections.Generic;

namespace proto{
public partial class ProtoGen{
	/// <summary>
	/// Overridable hook that returns 0 unless a subclass overrides it.
	/// </summary>
	protected virtual int onPresentBoxRecv(PresentBoxRecvReceiveData receiveData){
		return 0;
	}

	public int PresentBoxRecvSend(PresentBoxRecvSendData sendData){
		Dictionary<string,object> parameters = new Dictionary<string, object>();
		string json = null;
		// A null sendData still sends the request, with an empty JSON object and no "presentid".
		if(sendData == null){
			json = Json.Serialize(parameters);
			return SendCall(json,PROTO_METHOD_DEF.PRESENTBOXRECV,new ProtoGen.ProtoRecvFunc(PresentBoxRecvReceive));
		}
		parameters.Add("presentid",sendData.presentid);
		json = Json.Serialize(parameters);
		return SendCall(json,PROTO_METHOD_DEF.PRESENTBOXRECV,new ProtoGen.ProtoRecvFunc(PresentBoxRecvReceive));
	}
}
}
