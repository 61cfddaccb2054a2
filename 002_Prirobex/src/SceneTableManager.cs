/*
 * SceneTable subclass holding a static scene ID, debugCurrentID_, that starts as INVALID.
 */
using Prirobex;

public class SceneTableManager : SceneTable{
  /*---- temp public member ----*/
  public static SceneTable.ID debugCurrentID_ = SceneTable.ID.INVALID;
}
