/// <summary>
/// Values of SaveBlock.VrMode: VR is what UserData.VrMode reads as true.
/// </summary>
public enum VRMODE
{
	VR = 1,
}
