/// <summary>
/// Unpacks a server message hashtable into typed fields: id, channel, time and tag come from the
/// top level, and type, key and value come from the nested "text" table. A null hash leaves every
/// field at its default.
/// </summary>
public class SBTResult {
	public double id;
	public string sesion;
	public string timeString;
	public System.Collections.Hashtable text;
	public string type;
	public string tag;
	public string key;
	public object json;
	
	public SBTResult(System.Collections.Hashtable hash){
		if(hash==null)
			return;
		
		this.id = (double) hash["id"];
		this.sesion = (string) hash["channel"];
		this.timeString = (string) hash["time"];
		this.text = (System.Collections.Hashtable) hash["text"];
		this.tag = (string) hash["tag"];
			
		this.type = (string) this.text["t"];
		this.key = (string) this.text["k"];
		this.json = this.text["v"];
	}
}
