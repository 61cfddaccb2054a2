/*
 * VoiceTable subclass holding a static voice ID, debugCurrentID_, that starts as INVALID.
 */
using Prirobex;

public class VoiceTableManager : VoiceTable {
	/*---- temp public member ----*/
    public static VoiceTable.ID debugCurrentID_		= VoiceTable.ID.INVALID;
}
