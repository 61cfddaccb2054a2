/*
 * Maps voice clip IDs to asset names and resource paths. Each enum member's underlying value is
 * used directly as an index into the parallel name array nameArray_. GetName reads that array by
 * index, and GetPath puts ROOT_PATH in front of a non-empty name. GetID goes the other way, from
 * an enum member name string to its ID, through reflection over the enum. RegistTable walks the
 * whole array and hands each declared, non-empty position to the voice manager singleton along
 * with its full path. Every lookup depends on one shared rule: a member's value must equal the
 * index of its name in nameArray_, with string.Empty filling unused positions.
 */
using UnityEngine;
using Prirobex;

/// <summary>
/// ボイステーブル
/// </summary>
public class VoiceTable
{
    /// <summary>
    /// Values double as indexes into nameArray_, so the declaration order here need not follow
    /// value order. A member with an explicit value jumps forward or back, and the implicit members
    /// after it count on from there. To add a voice, give it a value whose nameArray_ slot is
    /// empty, or append past the last slot, and put its name at exactly that index. A value at or
    /// beyond the array length gets an empty name from GetName and is never reached by RegistTable.
    /// </summary>
    public enum ID
    {
        /// <summary>
        /// Index 0 holds string.Empty in nameArray_. So GetName and GetPath return an empty string
        /// for INVALID, RegistTable skips it, and GetID returns it when no member name matches.
        /// </summary>
        INVALID = 0,

        /// <summary>
        /// Implicit numbering starts here at 1 and runs unbroken through VO_COMMU_END_A_01 at 23.
        /// This matches the first 23 names in nameArray_.
        /// </summary>
        VO_BYE_A_01,
        VO_BYE_A_02,
        VO_BYE_A_03,
        VO_BYE_A_04,
        VO_BYE_A_05,
        VO_BYE_A_06,
        VO_BYE_A_07,
        VO_BYE_B_01,
        VO_BYE_B_02,
        VO_BYE_B_03,
        VO_BYE_B_04,
        VO_BYE_B_05,
        VO_BYE_B_06,
        VO_BYE_B_07,
        VO_BYE_C_01,
        VO_BYE_C_02,
        VO_BYE_C_03,
        VO_BYE_C_04,
        VO_BYE_C_05,
        VO_BYE_C_06,
        VO_BYE_C_07,
        VO_CLOSE_01,
        VO_COMMU_END_A_01,
        /// <summary>
        /// The explicit 25 leaves value 24 without a member. nameArray_ holds string.Empty at index
        /// 24 to keep every later name aligned with its value.
        /// </summary>
        VO_CONFIG_001 = 25,
        VO_D1_H_01A_01,
        VO_D1_H_01A_02,
        VO_D1_H_01A_03,
        VO_D1_H_01A_04,
        VO_D1_H_01A_05,
        VO_D1_H_01A_06,
        /// <summary>
        /// Set to 33 because VO_D1_H_01A_06 ends at 31 and 32 is unused. That matches the empty
        /// slot just before "vo_d1_h_01b_01".
        /// </summary>
        VO_D1_H_01B_01 = 33,
        VO_D1_H_01B_02,
        VO_D1_H_01B_03,
        VO_D1_H_01B_04,
        /// <summary>
        /// This member sits far from its group. The value 823 places its name after "vo_end_c_07"
        /// (822) near the end of nameArray_, not between the 01B_04 and 01C_01 names.
        /// </summary>
        VO_D1_H_01B_05 = 823,
        /// <summary>
        /// The explicit 37 brings numbering back after the jump to 823. Without it this member
        /// would become 824, whose slot is string.Empty, so GetName would return an empty string
        /// and RegistTable would skip it.
        /// </summary>
        VO_D1_H_01C_01 = 37,
        VO_D1_H_01C_02,
        VO_D1_H_01D_01 = 40,
        VO_D1_H_01D_02,
        VO_D1_H_02A_01,
        VO_D1_H_02A_02,
        VO_D1_H_02A_03,
        VO_D1_H_02A_04,
        VO_D1_H_02A_05,
        /// <summary>
        /// VO_D1_H_02A_05 is 46, so 47 and 48 are unused. They match the two empty slots before
        /// "vo_d1_h_02b_01".
        /// </summary>
        VO_D1_H_02B_01 = 49,
        VO_D1_H_02B_02,
        VO_D1_H_02C_01,
        VO_D1_H_02D_01 = 53,
        /// <summary>
        /// VO_D1_H_02D_01 is 53, so 54 is unused and holds string.Empty in nameArray_.
        /// </summary>
        VO_D1_H_03A_01 = 55,
        VO_D1_H_03A_02,
        VO_D1_H_03A_03,
        VO_D1_H_03B_01 = 60,
        VO_D1_H_03B_02,
        VO_D1_H_03C_01 = 64,
        VO_D1_H_03D_01 = 66,
        VO_D1_I_01A_01,
        VO_D1_I_01A_02,
        VO_D1_I_01A_03,
        VO_D1_I_01A_04,
        VO_D1_I_01B_01 = 72,
        VO_D1_I_01B_02,
        VO_D1_I_01B_03,
        VO_D1_I_01B_04,
        VO_D1_I_01B_05,
        VO_D1_I_01B_06,
        VO_D1_I_01B_07,
        VO_D1_I_01C_01 = 81,
        VO_D1_I_01C_02,
        VO_D1_I_01D_01,
        VO_D1_I_02A_01 = 85,
        VO_D1_I_02A_02,
        VO_D1_I_02A_03,
        VO_D1_I_02A_04,
        /// <summary>
        /// VO_D1_I_02A_04 counts up to 88, leaving 89 and 90 empty before this value.
        /// </summary>
        VO_D1_I_02B_01 = 91,
        VO_D1_I_02B_02,
        VO_D1_I_02C_01 = 94,
        VO_D1_I_02D_01,
        VO_D1_I_03A_01,
        VO_D1_I_03A_02,
        VO_D1_I_03A_03,
        VO_D1_I_03A_04,
        VO_D1_I_03A_05,
        VO_D1_I_03A_06,
        /// <summary>
        /// VO_D1_I_03A_06 ends at 101, and 102 and 103 are the empty slots skipped by this explicit
        /// value.
        /// </summary>
        VO_D1_I_03B_01 = 104,
        VO_D1_I_03C_01 = 106,
        VO_D1_I_03C_02,
        VO_D1_I_03D_01,
        VO_D1_I_03D_02,
        VO_D1_M_01A_01,
        VO_D1_M_01A_02,
        VO_D1_M_01A_03,
        VO_D1_M_01B_01 = 115,
        VO_D1_M_01B_02,
        VO_D1_M_01C_01,
        VO_D1_M_01C_02,
        VO_D1_M_01D_01 = 120,
        VO_D1_M_02A_01,
        /// <summary>
        /// There is no VO_D1_M_02A_02 member. Value 122 is skipped and its slot in nameArray_ is
        /// empty, so VO_D1_M_02A_01 (121) and this member (123) keep their names at the right
        /// indexes.
        /// </summary>
        VO_D1_M_02A_03 = 123,
        VO_D1_M_02A_04,
        VO_D1_M_02A_05,
        VO_D1_M_02B_01 = 127,
        VO_D1_M_02C_01 = 129,
        VO_D1_M_02D_01,
        VO_D1_M_03A_01 = 132,
        VO_D1_M_03A_02,
        VO_D1_M_03A_03,
        VO_D1_M_03A_04,
        VO_D1_M_03B_01,
        VO_D1_M_03B_02,
        VO_D1_M_03C_01,
        VO_D1_M_03D_01 = 140,
        VO_D2_H_01A_01 = 142,
        VO_D2_H_01A_02,
        VO_D2_H_01A_03,
        VO_D2_H_01A_04,
        VO_D2_H_01A_05,
        VO_D2_H_01A_06,
        VO_D2_H_01A_07,
        VO_D2_H_01A_08,
        VO_D2_H_01B_01 = 152,
        VO_D2_H_01B_02,
        VO_D2_H_01C_01,
        VO_D2_H_01C_02,
        VO_D2_H_01D_01,
        VO_D2_H_02A_01,
        VO_D2_H_02A_02,
        VO_D2_H_02A_03,
        VO_D2_H_02A_04,
        VO_D2_H_02B_01,
        VO_D2_H_02B_02,
        VO_D2_H_02C_01 = 164,
        VO_D2_H_02D_01,
        VO_D2_H_03A_01,
        VO_D2_H_03A_02,
        VO_D2_H_03A_03,
        VO_D2_H_03A_04,
        VO_D2_H_03B_01 = 171,
        VO_D2_H_03B_02,
        VO_D2_H_03B_03,
        VO_D2_H_03B_04,
        VO_D2_H_03B_05,
        VO_D2_H_03B_06,
        VO_D2_H_03C_01,
        VO_D2_H_03C_02,
        VO_D2_H_03C_03,
        VO_D2_H_03D_01,
        VO_D2_H_03D_02,
        VO_D2_I_01A_01,
        VO_D2_I_01A_02,
        VO_D2_I_01A_03,
        VO_D2_I_01A_04,
        VO_D2_I_01A_05,
        VO_D2_I_01B_01 = 188,
        VO_D2_I_01C_01,
        VO_D2_I_01C_02,
        VO_D2_I_01D_01,
        VO_D2_I_01D_02,
        VO_D2_I_02A_01,
        VO_D2_I_02A_02,
        VO_D2_I_02A_03,
        VO_D2_I_02A_04,
        VO_D2_I_02B_01 = 199,
        VO_D2_I_02B_02,
        VO_D2_I_02B_03,
        VO_D2_I_02C_01,
        VO_D2_I_02D_01 = 204,
        VO_D2_I_03A_01,
        VO_D2_I_03A_02,
        VO_D2_I_03A_03,
        VO_D2_I_03A_04,
        VO_D2_I_03A_05,
        VO_D2_I_03A_06,
        VO_D2_I_03B_01,
        VO_D2_I_03B_02,
        VO_D2_I_03C_01 = 214,
        VO_D2_I_03C_02,
        VO_D2_I_03D_01,
        VO_D2_M_01A_01 = 218,
        VO_D2_M_01A_02,
        VO_D2_M_01A_03,
        VO_D2_M_01A_04,
        VO_D2_M_01B_01 = 223,
        VO_D2_M_01B_02,
        VO_D2_M_01C_01,
        VO_D2_M_01C_02,
        VO_D2_M_01D_01 = 229,
        VO_D2_M_02A_01 = 231,
        VO_D2_M_02A_02,
        VO_D2_M_02B_01 = 234,
        VO_D2_M_02B_02,
        VO_D2_M_02B_03,
        VO_D2_M_02B_04,
        VO_D2_M_02B_05,
        VO_D2_M_02B_06,
        VO_D2_M_02B_07,
        VO_D2_M_02B_08,
        VO_D2_M_02B_09,
        VO_D2_M_02B_10,
        VO_D2_M_02B_11,
        /// <summary>
        /// VO_D2_M_02B_11 ends at 244, leaving 245 to 251 unused. nameArray_ has seven empty
        /// strings there before "vo_d2_m_02c_01".
        /// </summary>
        VO_D2_M_02C_01 = 252,
        VO_D2_M_02D_01,
        VO_D2_M_03A_01 = 255,
        VO_D2_M_03A_02,
        VO_D2_M_03A_03,
        VO_D2_M_03A_04,
        VO_D2_M_03A_05,
        VO_D2_M_03B_01 = 261,
        VO_D2_M_03C_01,
        VO_D2_M_03C_02,
        VO_D2_M_03D_01,
        /// <summary>
        /// With no explicit value, this first D3 member follows VO_D2_M_03D_01 (264) and takes 265.
        /// In nameArray_ the last D2 name and the first D3 name are likewise adjacent, at 264 and
        /// 265.
        /// </summary>
        VO_D3_H_01A_01,
        VO_D3_H_01A_02,
        VO_D3_H_01B_01 = 269,
        VO_D3_H_01B_02,
        VO_D3_H_01B_03,
        VO_D3_H_01B_04,
        VO_D3_H_01B_05,
        /// <summary>
        /// Another out-of-group value: 827 puts "vo_d3_h_01b_06" in the late block of nameArray_.
        /// The member after it restores the count at 274, right after VO_D3_H_01B_05 at 273.
        /// </summary>
        VO_D3_H_01B_06 = 827,
        VO_D3_H_01C_01 = 274,
        VO_D3_H_01D_01 = 276,
        VO_D3_H_02A_01 = 278,
        VO_D3_H_02A_02,
        VO_D3_H_02A_03,
        VO_D3_H_02A_04,
        VO_D3_H_02A_05,
        VO_D3_H_02B_01 = 284,
        VO_D3_H_02B_02,
        VO_D3_H_02C_01,
        VO_D3_H_02C_02,
        VO_D3_H_02C_03,
        VO_D3_H_02C_04,
        VO_D3_H_02C_05,
        VO_D3_H_02C_06,
        VO_D3_H_02D_01 = 294,
        VO_D3_H_03A_01 = 296,
        VO_D3_H_03A_02,
        VO_D3_H_03A_03,
        VO_D3_H_03B_01,
        VO_D3_H_03B_02,
        VO_D3_H_03B_03,
        VO_D3_H_03C_01 = 303,
        VO_D3_H_03C_02,
        VO_D3_H_03D_01,
        VO_D3_I_01A_01 = 307,
        VO_D3_I_01A_02,
        VO_D3_I_01A_03,
        VO_D3_I_01A_04,
        VO_D3_I_01A_05,
        VO_D3_I_01A_06,
        VO_D3_I_01B_01 = 315,
        VO_D3_I_01C_01,
        VO_D3_I_01C_02,
        VO_D3_I_01D_01,
        VO_D3_I_02A_01 = 320,
        VO_D3_I_02A_02,
        VO_D3_I_02A_03,
        VO_D3_I_02B_01 = 326,
        VO_D3_I_02C_01 = 328,
        VO_D3_I_02D_01 = 330,
        VO_D3_I_03A_01 = 333,
        VO_D3_I_03A_02,
        VO_D3_I_03A_03,
        VO_D3_I_03B_01 = 337,
        VO_D3_I_03B_02,
        VO_D3_I_03C_01,
        VO_D3_I_03C_02,
        VO_D3_I_03D_01,
        VO_D3_M_01A_01 = 343,
        VO_D3_M_01A_02,
        VO_D3_M_01A_03,
        VO_D3_M_01B_01 = 347,
        /// <summary>
        /// 829 places this name in the late block. VO_D3_M_01C_01 then returns to 348, directly
        /// after VO_D3_M_01B_01 at 347.
        /// </summary>
        VO_D3_M_01B_02 = 829,
        VO_D3_M_01C_01 = 348,
        VO_D3_M_01C_02,
        VO_D3_M_01C_03,
        VO_D3_M_01C_04,
        VO_D3_M_01C_05,
        VO_D3_M_01C_06,
        /// <summary>
        /// VO_D3_M_01C_06 ends at 353, so 354 to 356 are three empty slots before this value.
        /// </summary>
        VO_D3_M_01D_01 = 357,
        VO_D3_M_02A_01 = 359,
        VO_D3_M_02A_02,
        VO_D3_M_02A_03,
        VO_D3_M_02A_04,
        VO_D3_M_02B_01,
        VO_D3_M_02B_02,
        VO_D3_M_02B_03,
        VO_D3_M_02C_01 = 368,
        VO_D3_M_02D_01,
        VO_D3_M_02D_02,
        VO_D3_M_02D_03,
        VO_D3_M_03A_01,
        VO_D3_M_03A_02,
        VO_D3_M_03A_03,
        VO_D3_M_03A_04,
        VO_D3_M_03A_05,
        VO_D3_M_03B_01 = 379,
        VO_D3_M_03B_02,
        VO_D3_M_03B_03,
        VO_D3_M_03B_04,
        VO_D3_M_03C_01 = 385,
        VO_D3_M_03C_02,
        VO_D3_M_03C_03,
        VO_D3_M_03C_04,
        VO_D3_M_03D_01 = 391,
        VO_D4_H_01A_01 = 393,
        VO_D4_H_01A_02,
        VO_D4_H_01A_03,
        VO_D4_H_01A_04,
        VO_D4_H_01A_05,
        /// <summary>
        /// VO_D4_H_01A_05 is 397, and 398 to 400 are empty in nameArray_.
        /// </summary>
        VO_D4_H_01B_01 = 401,
        VO_D4_H_01B_02,
        VO_D4_H_01C_01 = 404,
        VO_D4_H_01C_02,
        VO_D4_H_01D_01,
        VO_D4_H_01D_02,
        VO_D4_H_01D_03,
        VO_D4_H_02A_01 = 410,
        VO_D4_H_02A_02,
        VO_D4_H_02A_03,
        VO_D4_H_02B_01 = 414,
        VO_D4_H_02B_02,
        VO_D4_H_02B_03,
        VO_D4_H_02B_04,
        VO_D4_H_02B_05,
        VO_D4_H_02B_06,
        VO_D4_H_02C_01 = 422,
        VO_D4_H_02C_02,
        VO_D4_H_02D_01 = 424,
        VO_D4_H_03A_01 = 426,
        VO_D4_H_03A_02,
        VO_D4_H_03A_03,
        VO_D4_H_03B_01 = 430,
        VO_D4_H_03B_02,
        VO_D4_H_03B_03,
        VO_D4_H_03B_04,
        VO_D4_H_03C_01 = 435,
        VO_D4_H_03C_02,
        VO_D4_H_03D_01,
        VO_D4_I_01A_01,
        VO_D4_I_01A_02,
        VO_D4_I_01A_03,
        VO_D4_I_01B_01 = 442,
        VO_D4_I_01B_02,
        VO_D4_I_01B_03,
        VO_D4_I_01C_01,
        VO_D4_I_01C_02,
        VO_D4_I_01D_01 = 448,
        VO_D4_I_01D_02,
        VO_D4_I_02A_01,
        VO_D4_I_02A_02,
        VO_D4_I_02A_03,
        VO_D4_I_02B_01 = 454,
        VO_D4_I_02B_02,
        VO_D4_I_02C_01 = 457,
        VO_D4_I_02D_01 = 459,
        VO_D4_I_03A_01 = 461,
        VO_D4_I_03A_02,
        VO_D4_I_03A_03,
        VO_D4_I_03A_04,
        VO_D4_I_03B_01 = 467,
        VO_D4_I_03C_01,
        VO_D4_I_03D_01,
        VO_D4_M_01A_01,
        VO_D4_M_01A_02,
        VO_D4_M_01B_01 = 473,
        VO_D4_M_01B_02,
        VO_D4_M_01C_01 = 476,
        VO_D4_M_01C_02,
        VO_D4_M_01D_01 = 479,
        VO_D4_M_02A_01 = 481,
        VO_D4_M_02A_02,
        VO_D4_M_02A_03,
        VO_D4_M_02B_01 = 485,
        VO_D4_M_02C_01,
        VO_D4_M_02C_02,
        VO_D4_M_02D_01 = 489,
        VO_D4_M_02D_02,
        VO_D4_M_03A_01 = 491,
        VO_D4_M_03A_02,
        VO_D4_M_03A_03,
        VO_D4_M_03A_04,
        VO_D4_M_03A_05,
        VO_D4_M_03B_01 = 498,
        VO_D4_M_03B_02,
        VO_D4_M_03C_01 = 501,
        VO_D4_M_03D_01 = 504,
        /// <summary>
        /// VO_D4_M_03D_01 is 504, so 505 is unused and holds string.Empty.
        /// </summary>
        VO_D5_H_01A_01 = 506,
        VO_D5_H_01A_02,
        VO_D5_H_01A_03,
        VO_D5_H_01A_04,
        VO_D5_H_01B_01 = 511,
        VO_D5_H_01B_02,
        VO_D5_H_01B_03,
        VO_D5_H_01C_01 = 515,
        VO_D5_H_01D_01 = 517,
        VO_D5_H_02A_01,
        VO_D5_H_02A_02,
        VO_D5_H_02A_03,
        VO_D5_H_02A_04,
        VO_D5_H_02B_01 = 524,
        VO_D5_H_02B_02,
        VO_D5_H_02B_03,
        VO_D5_H_02C_01,
        VO_D5_H_02D_01 = 529,
        VO_D5_H_03A_01,
        VO_D5_H_03A_02,
        VO_D5_H_03A_03,
        VO_D5_H_03A_04,
        VO_D5_H_03A_05,
        VO_D5_H_03B_01 = 536,
        VO_D5_H_03B_02,
        VO_D5_H_03B_03,
        VO_D5_H_03C_01 = 541,
        VO_D5_H_03D_01 = 543,
        VO_D5_I_01A_01 = 545,
        VO_D5_I_01A_02,
        VO_D5_I_01A_03,
        VO_D5_I_01A_04,
        VO_D5_I_01A_05,
        VO_D5_I_01A_06,
        VO_D5_I_01A_07,
        VO_D5_I_01B_01 = 554,
        VO_D5_I_01B_02,
        VO_D5_I_01C_01 = 557,
        VO_D5_I_01C_02,
        VO_D5_I_01D_01 = 560,
        VO_D5_I_02A_01 = 562,
        VO_D5_I_02A_02,
        VO_D5_I_02A_03,
        VO_D5_I_02A_04,
        VO_D5_I_02A_05,
        VO_D5_I_02A_06,
        VO_D5_I_02A_07,
        VO_D5_I_02B_01 = 570,
        VO_D5_I_02C_01 = 572,
        VO_D5_I_02D_01 = 574,
        /// <summary>
        /// 575 directly follows VO_D5_I_02D_01 at 574, so this explicit value equals what implicit
        /// counting would give.
        /// </summary>
        VO_D5_I_03A_01 = 575,
        VO_D5_I_03A_02,
        VO_D5_I_03A_03,
        VO_D5_I_03B_01 = 579,
        VO_D5_I_03B_02,
        VO_D5_I_03C_01 = 582,
        VO_D5_I_03D_01 = 584,
        VO_D5_M_01A_01 = 586,
        VO_D5_M_01A_02,
        VO_D5_M_01A_03,
        VO_D5_M_01A_04,
        VO_D5_M_01A_05,
        VO_D5_M_01B_01 = 594,
        VO_D5_M_01B_02,
        VO_D5_M_01B_03,
        VO_D5_M_01B_04,
        VO_D5_M_01C_01 = 599,
        VO_D5_M_01D_01,
        VO_D5_M_02A_01,
        VO_D5_M_02A_02,
        VO_D5_M_02A_03,
        VO_D5_M_02A_04,
        VO_D5_M_02A_05,
        VO_D5_M_02B_01 = 608,
        VO_D5_M_02B_02,
        VO_D5_M_02C_01 = 611,
        VO_D5_M_02C_02,
        VO_D5_M_02C_03,
        VO_D5_M_02D_01 = 616,
        VO_D5_M_03A_01,
        VO_D5_M_03A_02,
        VO_D5_M_03A_03,
        VO_D5_M_03A_04,
        VO_D5_M_03B_01 = 624,
        VO_D5_M_03B_02,
        VO_D5_M_03C_01 = 628,
        /// <summary>
        /// VO_D5_M_03C_01 is 628, so 629 to 635 are unused. Seven empty strings fill them in
        /// nameArray_.
        /// </summary>
        VO_D5_M_03D_01 = 636,
        VO_D6_H_01A_01 = 639,
        VO_D6_H_01A_02,
        VO_D6_H_01B_01 = 642,
        VO_D6_H_01B_02,
        VO_D6_H_01B_03,
        VO_D6_H_01B_04,
        VO_D6_H_01C_01 = 647,
        VO_D6_H_01D_01 = 649,
        VO_D6_H_02A_01 = 651,
        VO_D6_H_02A_02,
        VO_D6_H_02A_03,
        VO_D6_H_02A_04,
        VO_D6_H_02B_01 = 657,
        VO_D6_H_02B_02,
        VO_D6_H_02C_01 = 660,
        VO_D6_H_02D_01 = 662,
        VO_D6_H_02D_02,
        VO_D6_H_02D_03,
        VO_D6_H_03A_01 = 666,
        VO_D6_H_03A_02,
        VO_D6_H_03A_03,
        VO_D6_H_03B_01 = 670,
        VO_D6_H_03C_01 = 672,
        VO_D6_H_03D_01 = 674,
        VO_D6_H_03D_02,
        VO_D6_I_01A_01 = 677,
        VO_D6_I_01A_02,
        VO_D6_I_01A_03,
        VO_D6_I_01A_04,
        VO_D6_I_01B_01 = 682,
        VO_D6_I_01B_02,
        VO_D6_I_01C_01,
        VO_D6_I_01D_01 = 686,
        VO_D6_I_02A_01,
        VO_D6_I_02A_02,
        VO_D6_I_02A_03,
        VO_D6_I_02B_01 = 691,
        VO_D6_I_02B_02,
        VO_D6_I_02B_03,
        /// <summary>
        /// VO_D6_I_02B_03 ends at 693, leaving four empty slots, 694 to 697, before this value.
        /// </summary>
        VO_D6_I_02C_01 = 698,
        VO_D6_I_02D_01 = 700,
        VO_D6_I_03A_01 = 702,
        VO_D6_I_03A_02,
        VO_D6_I_03A_03,
        /// <summary>
        /// After VO_D6_I_03A_03 at 704, positions 705 to 711 are unused and padded with seven empty
        /// strings.
        /// </summary>
        VO_D6_I_03B_01 = 712,
        VO_D6_I_03B_02,
        VO_D6_I_03C_01,
        VO_D6_I_03D_01 = 716,
        VO_D6_I_03D_02,
        VO_D6_M_01A_01 = 718,
        VO_D6_M_01A_02,
        VO_D6_M_01B_01 = 722,
        VO_D6_M_01C_01,
        VO_D6_M_01D_01,
        VO_D6_M_02A_01 = 726,
        VO_D6_M_02A_02,
        VO_D6_M_02A_03,
        VO_D6_M_02A_04,
        VO_D6_M_02B_01 = 733,
        VO_D6_M_02B_02,
        VO_D6_M_02C_01,
        VO_D6_M_02C_02,
        VO_D6_M_02D_01,
        VO_D6_M_03A_01 = 739,
        VO_D6_M_03A_02,
        VO_D6_M_03A_03,
        VO_D6_M_03A_04,
        /// <summary>
        /// VO_D6_M_03A_04 ends at 742, and 743 to 746 are empty slots before this value.
        /// </summary>
        VO_D6_M_03B_01 = 747,
        VO_D6_M_03B_02,
        VO_D6_M_03C_01 = 750,
        VO_D6_M_03C_02,
        VO_D6_M_03D_01 = 754,
        VO_D6_M_03D_02,
        /// <summary>
        /// END members are declared before the HELLO, HELP, ORDER and SET members yet carry higher
        /// values (797 and up). Enum.GetNames and Enum.GetValues both list members sorted by value,
        /// not by declaration, so this order does not affect GetID or RegistTable.
        /// </summary>
        VO_END_A_01 = 797,
        VO_END_A_02,
        VO_END_A_03,
        VO_END_A_04,
        VO_END_A_05,
        VO_END_A_06,
        VO_END_A_07,
        VO_END_A_08,
        VO_END_A_09,
        VO_END_A_10,
        VO_END_A_11,
        VO_END_A_12,
        VO_END_A_13,
        /// <summary>
        /// VO_END_A_13 is 809, so 810 is unused and holds string.Empty before "vo_end_b_01".
        /// </summary>
        VO_END_B_01 = 811,
        VO_END_B_02,
        VO_END_B_03,
        VO_END_B_04,
        VO_END_B_05,
        /// <summary>
        /// 848 places "vo_end_b_06" among the final appended entries. The member after it resets to
        /// 816, so VO_END_C_01 directly follows VO_END_B_05 at 815.
        /// </summary>
        VO_END_B_06 = 848,
        VO_END_C_01 = 816,
        VO_END_C_02,
        VO_END_C_03,
        VO_END_C_04,
        VO_END_C_05,
        VO_END_C_06,
        VO_END_C_07,
        /// <summary>
        /// 849 is the last used position and the final entry of nameArray_, one below MAX.
        /// </summary>
        VO_END_C_08 = 849,
        /// <summary>
        /// 757 follows VO_D6_M_03D_02 at 755, with 756 unused. The HELLO block then counts without
        /// gaps up to VO_HELLO_E_01 at 780.
        /// </summary>
        VO_HELLO_A_01 = 757,
        VO_HELLO_A_02,
        VO_HELLO_A_03,
        VO_HELLO_A_04,
        VO_HELLO_A_05,
        VO_HELLO_A_06,
        VO_HELLO_A_07,
        VO_HELLO_B_01,
        VO_HELLO_B_02,
        VO_HELLO_B_03,
        VO_HELLO_B_04,
        VO_HELLO_B_05,
        VO_HELLO_B_06,
        VO_HELLO_B_07,
        VO_HELLO_C_01,
        VO_HELLO_C_02,
        VO_HELLO_C_03,
        VO_HELLO_C_04,
        VO_HELLO_C_05,
        VO_HELLO_C_06,
        VO_HELLO_C_07,
        VO_HELLO_D_01,
        VO_HELLO_D_02,
        VO_HELLO_E_01,
        /// <summary>
        /// HELP and LOOK take 793 to 796, after the SET members (790 to 792) declared further down.
        /// VO_END_A_01 at 797 continues right after VO_LOOK_02.
        /// </summary>
        VO_HELP_01 = 793,
        VO_HELP_02,
        VO_LOOK_01,
        VO_LOOK_02,
        /// <summary>
        /// 781 directly follows VO_HELLO_E_01 at 780. ORDER groups B, C and D each add a third
        /// member in the appended block at 845 to 847, each followed by an explicit reset.
        /// </summary>
        VO_ORDER_A_01 = 781,
        VO_ORDER_B_01,
        VO_ORDER_B_02,
        VO_ORDER_B_03 = 845,
        VO_ORDER_C_01 = 784,
        VO_ORDER_C_02,
        VO_ORDER_C_03 = 846,
        VO_ORDER_D_01 = 786,
        VO_ORDER_D_02,
        VO_ORDER_D_03 = 847,
        VO_ORDER_E_01 = 788,
        VO_ORDER_E_02,
        /// <summary>
        /// Takes 790 by following VO_ORDER_E_02 at 789. VO_SET_002 and VO_SET_003 then take 791 and
        /// 792.
        /// </summary>
        VO_SET_001,
        VO_SET_002,
        VO_SET_003,
        /// <summary>
        /// 838 starts this group after the empty slots 830 to 837. The group runs to VO_WAIT_007 at
        /// 844.
        /// </summary>
        VO_WAIT_001 = 838,
        VO_WAIT_002,
        VO_WAIT_003,
        VO_WAIT_004,
        VO_WAIT_005,
        VO_WAIT_006,
        VO_WAIT_007,

        /// <summary>
        /// MAX is 850, the number of entries in nameArray_ (indexes 0 to 849), and no name exists
        /// for it. GetName(ID.MAX) fails the 850 &lt; 850 check and returns an empty string, and
        /// RegistTable's loop stops at 849. It is still an enum member, so GetID("MAX") returns
        /// ID.MAX.
        /// </summary>
        MAX = 850,
    };

    /// <summary>
    /// The trailing slash matters because GetPath and RegistTable join this prefix to a name by
    /// plain concatenation. The result carries no file extension.
    /// </summary>
    public const string ROOT_PATH = "Audio/Voice/";
    /// <summary>
    /// Indexed by the underlying value of VoiceTable.ID, and the "// n" notes in the list mark such
    /// indexes. An entry holds the member name in lowercase, for example index 1 holds
    /// "vo_bye_a_01" for VO_BYE_A_01. string.Empty fills indexes that no member uses. Inserting or
    /// removing a single entry shifts every later name onto the wrong ID, so additions go into an
    /// empty slot or at the end.
    /// </summary>
    public static readonly string[] nameArray_ = new string[] 
    {
        string.Empty,

        "vo_bye_a_01",
        "vo_bye_a_02",
        "vo_bye_a_03",
        "vo_bye_a_04",
        "vo_bye_a_05",
        "vo_bye_a_06",
        "vo_bye_a_07",
        "vo_bye_b_01",
        "vo_bye_b_02",
        "vo_bye_b_03",
        "vo_bye_b_04",
        "vo_bye_b_05",
        "vo_bye_b_06",
        "vo_bye_b_07",
        "vo_bye_c_01",
        "vo_bye_c_02",
        "vo_bye_c_03",
        "vo_bye_c_04",
        "vo_bye_c_05",
        "vo_bye_c_06",
        "vo_bye_c_07",
        "vo_close_01",
        "vo_commu_end_a_01",
        string.Empty,
        "vo_config_001", // 25
        "vo_d1_h_01a_01",
        "vo_d1_h_01a_02",
        "vo_d1_h_01a_03",
        "vo_d1_h_01a_04",
        "vo_d1_h_01a_05",
        "vo_d1_h_01a_06",
        string.Empty,
        "vo_d1_h_01b_01", // 33
        "vo_d1_h_01b_02",
        "vo_d1_h_01b_03",
        "vo_d1_h_01b_04",
        "vo_d1_h_01c_01",
        "vo_d1_h_01c_02",
        string.Empty,
        "vo_d1_h_01d_01", // 40
        "vo_d1_h_01d_02",
        "vo_d1_h_02a_01",
        "vo_d1_h_02a_02",
        "vo_d1_h_02a_03",
        "vo_d1_h_02a_04",
        "vo_d1_h_02a_05",
        string.Empty,
        string.Empty,
        "vo_d1_h_02b_01", // 49
        "vo_d1_h_02b_02",
        "vo_d1_h_02c_01",
        string.Empty,
        "vo_d1_h_02d_01", // 53
        string.Empty,
        "vo_d1_h_03a_01",
        "vo_d1_h_03a_02",
        "vo_d1_h_03a_03",
        string.Empty,
        string.Empty,
        "vo_d1_h_03b_01", // 60
        "vo_d1_h_03b_02",
        string.Empty,
        string.Empty,
        "vo_d1_h_03c_01", // 64
        string.Empty,
        "vo_d1_h_03d_01", // 66
        "vo_d1_i_01a_01",
        "vo_d1_i_01a_02",
        "vo_d1_i_01a_03",
        "vo_d1_i_01a_04",
        string.Empty,
        "vo_d1_i_01b_01", // 72
        "vo_d1_i_01b_02",
        "vo_d1_i_01b_03",
        "vo_d1_i_01b_04",
        "vo_d1_i_01b_05",
        "vo_d1_i_01b_06",
        "vo_d1_i_01b_07",
        string.Empty,
        string.Empty,
        "vo_d1_i_01c_01", // 81
        "vo_d1_i_01c_02",
        "vo_d1_i_01d_01",
        string.Empty,
        "vo_d1_i_02a_01", // 85
        "vo_d1_i_02a_02",
        "vo_d1_i_02a_03",
        "vo_d1_i_02a_04",
        string.Empty,
        string.Empty,
        "vo_d1_i_02b_01", // 91
        "vo_d1_i_02b_02",
        string.Empty,
        "vo_d1_i_02c_01", // 94
        "vo_d1_i_02d_01",
        "vo_d1_i_03a_01", // 96
        "vo_d1_i_03a_02",
        "vo_d1_i_03a_03",
        "vo_d1_i_03a_04",
        "vo_d1_i_03a_05",
        "vo_d1_i_03a_06", // 101
        string.Empty,
        string.Empty,
        "vo_d1_i_03b_01", // 104
        string.Empty,
        "vo_d1_i_03c_01", // 106
        "vo_d1_i_03c_02",
        "vo_d1_i_03d_01",
        "vo_d1_i_03d_02", // 109
        "vo_d1_m_01a_01",
        "vo_d1_m_01a_02",
        "vo_d1_m_01a_03",
        string.Empty,
        string.Empty,
        "vo_d1_m_01b_01", // 115
        "vo_d1_m_01b_02",
        "vo_d1_m_01c_01",
        "vo_d1_m_01c_02",
        string.Empty,
        "vo_d1_m_01d_01", // 120
        "vo_d1_m_02a_01",
        string.Empty,
        "vo_d1_m_02a_03", // 123
        "vo_d1_m_02a_04",
        "vo_d1_m_02a_05",
        string.Empty,
        "vo_d1_m_02b_01", // 127
        string.Empty,
        "vo_d1_m_02c_01", // 129
        "vo_d1_m_02d_01",
        string.Empty,
        "vo_d1_m_03a_01", // 132
        "vo_d1_m_03a_02",
        "vo_d1_m_03a_03",
        "vo_d1_m_03a_04",
        "vo_d1_m_03b_01", // 136
        "vo_d1_m_03b_02",
        "vo_d1_m_03c_01", // 138
        string.Empty,
        "vo_d1_m_03d_01", // 140
        string.Empty,
        "vo_d2_h_01a_01", // 142
        "vo_d2_h_01a_02",
        "vo_d2_h_01a_03",
        "vo_d2_h_01a_04",
        "vo_d2_h_01a_05",
        "vo_d2_h_01a_06",
        "vo_d2_h_01a_07",
        "vo_d2_h_01a_08",
        string.Empty,
        string.Empty,
        "vo_d2_h_01b_01", // 152
        "vo_d2_h_01b_02",
        "vo_d2_h_01c_01",
        "vo_d2_h_01c_02",
        "vo_d2_h_01d_01",
        "vo_d2_h_02a_01", // 157
        "vo_d2_h_02a_02",
        "vo_d2_h_02a_03",
        "vo_d2_h_02a_04",
        "vo_d2_h_02b_01",
        "vo_d2_h_02b_02",
        string.Empty,
        "vo_d2_h_02c_01", // 164
        "vo_d2_h_02d_01",
        "vo_d2_h_03a_01", // 166
        "vo_d2_h_03a_02",
        "vo_d2_h_03a_03",
        "vo_d2_h_03a_04",
        string.Empty,
        "vo_d2_h_03b_01", // 171
        "vo_d2_h_03b_02",
        "vo_d2_h_03b_03",
        "vo_d2_h_03b_04",
        "vo_d2_h_03b_05",
        "vo_d2_h_03b_06",
        "vo_d2_h_03c_01",
        "vo_d2_h_03c_02", // 178
        "vo_d2_h_03c_03",
        "vo_d2_h_03d_01",
        "vo_d2_h_03d_02",
        "vo_d2_i_01a_01", // 182
        "vo_d2_i_01a_02",
        "vo_d2_i_01a_03",
        "vo_d2_i_01a_04",
        "vo_d2_i_01a_05",
        string.Empty,
        "vo_d2_i_01b_01", // 188
        "vo_d2_i_01c_01",
        "vo_d2_i_01c_02",
        "vo_d2_i_01d_01",
        "vo_d2_i_01d_02",
        "vo_d2_i_02a_01",
        "vo_d2_i_02a_02",
        "vo_d2_i_02a_03",
        "vo_d2_i_02a_04",
        string.Empty,
        string.Empty,
        "vo_d2_i_02b_01", // 199
        "vo_d2_i_02b_02",
        "vo_d2_i_02b_03",
        "vo_d2_i_02c_01",
        string.Empty,
        "vo_d2_i_02d_01", // 204
        "vo_d2_i_03a_01",
        "vo_d2_i_03a_02",
        "vo_d2_i_03a_03",
        "vo_d2_i_03a_04",
        "vo_d2_i_03a_05",
        "vo_d2_i_03a_06",
        "vo_d2_i_03b_01",
        "vo_d2_i_03b_02",
        string.Empty,
        "vo_d2_i_03c_01", // 214
        "vo_d2_i_03c_02",
        "vo_d2_i_03d_01",
        string.Empty,
        "vo_d2_m_01a_01", // 218
        "vo_d2_m_01a_02",
        "vo_d2_m_01a_03",
        "vo_d2_m_01a_04",
        string.Empty,
        "vo_d2_m_01b_01", // 223
        "vo_d2_m_01b_02",
        "vo_d2_m_01c_01",
        "vo_d2_m_01c_02",
        string.Empty,
        string.Empty,
        "vo_d2_m_01d_01", // 229
        string.Empty,
        "vo_d2_m_02a_01", // 231
        "vo_d2_m_02a_02",
        string.Empty,
        "vo_d2_m_02b_01", // 234
        "vo_d2_m_02b_02",
        "vo_d2_m_02b_03",
        "vo_d2_m_02b_04",
        "vo_d2_m_02b_05",
        "vo_d2_m_02b_06",
        "vo_d2_m_02b_07",
        "vo_d2_m_02b_08",
        "vo_d2_m_02b_09",
        "vo_d2_m_02b_10",
        "vo_d2_m_02b_11",
        string.Empty,
        string.Empty,
        string.Empty,
        string.Empty,
        string.Empty,
        string.Empty,
        string.Empty,
        "vo_d2_m_02c_01", // 252
        "vo_d2_m_02d_01",
        string.Empty,
        "vo_d2_m_03a_01", // 255
        "vo_d2_m_03a_02",
        "vo_d2_m_03a_03",
        "vo_d2_m_03a_04",
        "vo_d2_m_03a_05",
        string.Empty,
        "vo_d2_m_03b_01", // 261
        "vo_d2_m_03c_01",
        "vo_d2_m_03c_02",
        "vo_d2_m_03d_01",
        "vo_d3_h_01a_01",
        "vo_d3_h_01a_02",
        string.Empty,
        string.Empty,
        "vo_d3_h_01b_01", // 269
        "vo_d3_h_01b_02",
        "vo_d3_h_01b_03",
        "vo_d3_h_01b_04",
        "vo_d3_h_01b_05",
        "vo_d3_h_01c_01",
        string.Empty,
        "vo_d3_h_01d_01", // 276
        string.Empty,
        "vo_d3_h_02a_01", // 278
        "vo_d3_h_02a_02",
        "vo_d3_h_02a_03",
        "vo_d3_h_02a_04",
        "vo_d3_h_02a_05",
        string.Empty,
        "vo_d3_h_02b_01", // 284
        "vo_d3_h_02b_02",
        "vo_d3_h_02c_01",
        "vo_d3_h_02c_02",
        "vo_d3_h_02c_03",
        "vo_d3_h_02c_04",
        "vo_d3_h_02c_05",
        "vo_d3_h_02c_06",
        string.Empty,
        string.Empty,
        "vo_d3_h_02d_01", // 294
        string.Empty,
        "vo_d3_h_03a_01", // 296
        "vo_d3_h_03a_02",
        "vo_d3_h_03a_03",
        "vo_d3_h_03b_01",
        "vo_d3_h_03b_02",
        "vo_d3_h_03b_03",
        string.Empty,
        "vo_d3_h_03c_01", // 303
        "vo_d3_h_03c_02",
        "vo_d3_h_03d_01", // 305
        string.Empty,
        "vo_d3_i_01a_01", // 307
        "vo_d3_i_01a_02",
        "vo_d3_i_01a_03",
        "vo_d3_i_01a_04",
        "vo_d3_i_01a_05",
        "vo_d3_i_01a_06",
        string.Empty,
        string.Empty,
        "vo_d3_i_01b_01", // 315
        "vo_d3_i_01c_01",
        "vo_d3_i_01c_02",
        "vo_d3_i_01d_01",
        string.Empty,
        "vo_d3_i_02a_01", // 320
        "vo_d3_i_02a_02",
        "vo_d3_i_02a_03",
        string.Empty,
        string.Empty,
        string.Empty,
        "vo_d3_i_02b_01", // 326
        string.Empty,
        "vo_d3_i_02c_01", // 328
        string.Empty,
        "vo_d3_i_02d_01", // 330
        string.Empty,
        string.Empty,
        "vo_d3_i_03a_01", // 333
        "vo_d3_i_03a_02",
        "vo_d3_i_03a_03",
        string.Empty,
        "vo_d3_i_03b_01", // 337
        "vo_d3_i_03b_02",
        "vo_d3_i_03c_01",
        "vo_d3_i_03c_02",
        "vo_d3_i_03d_01",
        string.Empty,
        "vo_d3_m_01a_01", // 343
        "vo_d3_m_01a_02",
        "vo_d3_m_01a_03",
        string.Empty,
        "vo_d3_m_01b_01", // 347
        "vo_d3_m_01c_01", // 348
        "vo_d3_m_01c_02",
        "vo_d3_m_01c_03",
        "vo_d3_m_01c_04",
        "vo_d3_m_01c_05",
        "vo_d3_m_01c_06",
        string.Empty,
        string.Empty,
        string.Empty,
        "vo_d3_m_01d_01", // 357
        string.Empty,
        "vo_d3_m_02a_01", // 359
        "vo_d3_m_02a_02",
        "vo_d3_m_02a_03",
        "vo_d3_m_02a_04",
        "vo_d3_m_02b_01",
        "vo_d3_m_02b_02",
        "vo_d3_m_02b_03",
        string.Empty,
        string.Empty,
        "vo_d3_m_02c_01",
        "vo_d3_m_02d_01",
        "vo_d3_m_02d_02",
        "vo_d3_m_02d_03",
        "vo_d3_m_03a_01",
        "vo_d3_m_03a_02",
        "vo_d3_m_03a_03",
        "vo_d3_m_03a_04",
        "vo_d3_m_03a_05",
        string.Empty,
        string.Empty,
        "vo_d3_m_03b_01", // 379
        "vo_d3_m_03b_02",
        "vo_d3_m_03b_03",
        "vo_d3_m_03b_04",
        string.Empty,
        string.Empty,
        "vo_d3_m_03c_01", // 385
        "vo_d3_m_03c_02",
        "vo_d3_m_03c_03",
        "vo_d3_m_03c_04",
        string.Empty,
        string.Empty,
        "vo_d3_m_03d_01", // 391
        string.Empty,
        "vo_d4_h_01a_01", // 393
        "vo_d4_h_01a_02",
        "vo_d4_h_01a_03",
        "vo_d4_h_01a_04",
        "vo_d4_h_01a_05",
        string.Empty,
        string.Empty,
        string.Empty,
        "vo_d4_h_01b_01", // 401
        "vo_d4_h_01b_02",
        string.Empty,
        "vo_d4_h_01c_01", // 404
        "vo_d4_h_01c_02",
        "vo_d4_h_01d_01", // 406
        "vo_d4_h_01d_02",
        "vo_d4_h_01d_03",
        string.Empty,
        "vo_d4_h_02a_01", // 410
        "vo_d4_h_02a_02",
        "vo_d4_h_02a_03",
        string.Empty,
        "vo_d4_h_02b_01", // 414
        "vo_d4_h_02b_02",
        "vo_d4_h_02b_03",
        "vo_d4_h_02b_04",
        "vo_d4_h_02b_05",
        "vo_d4_h_02b_06",
        string.Empty,
        string.Empty,
        "vo_d4_h_02c_01", // 422
        "vo_d4_h_02c_02",
        "vo_d4_h_02d_01", // 424
        string.Empty,
        "vo_d4_h_03a_01", // 426
        "vo_d4_h_03a_02",
        "vo_d4_h_03a_03",
        string.Empty,
        "vo_d4_h_03b_01", // 430
        "vo_d4_h_03b_02",
        "vo_d4_h_03b_03",
        "vo_d4_h_03b_04",
        string.Empty,
        "vo_d4_h_03c_01", // 435
        "vo_d4_h_03c_02",
        "vo_d4_h_03d_01", // 437
        "vo_d4_i_01a_01", // 438
        "vo_d4_i_01a_02",
        "vo_d4_i_01a_03",
        string.Empty,
        "vo_d4_i_01b_01", // 442
        "vo_d4_i_01b_02",
        "vo_d4_i_01b_03",
        "vo_d4_i_01c_01",
        "vo_d4_i_01c_02",
        string.Empty,
        "vo_d4_i_01d_01", // 448
        "vo_d4_i_01d_02",
        "vo_d4_i_02a_01", // 450
        "vo_d4_i_02a_02",
        "vo_d4_i_02a_03",
        string.Empty,
        "vo_d4_i_02b_01", // 454
        "vo_d4_i_02b_02",
        string.Empty,
        "vo_d4_i_02c_01", // 457
        string.Empty,
        "vo_d4_i_02d_01", // 459
        string.Empty,
        "vo_d4_i_03a_01", // 461
        "vo_d4_i_03a_02",
        "vo_d4_i_03a_03",
        "vo_d4_i_03a_04",
        string.Empty,
        string.Empty,
        "vo_d4_i_03b_01", // 467
        "vo_d4_i_03c_01", // 468
        "vo_d4_i_03d_01", // 469
        "vo_d4_m_01a_01", // 470
        "vo_d4_m_01a_02",
        string.Empty,
        "vo_d4_m_01b_01", // 473
        "vo_d4_m_01b_02",
        string.Empty,
        "vo_d4_m_01c_01", // 476
        "vo_d4_m_01c_02",
        string.Empty,
        "vo_d4_m_01d_01", // 479
        string.Empty,
        "vo_d4_m_02a_01", // 481
        "vo_d4_m_02a_02",
        "vo_d4_m_02a_03",
        string.Empty,
        "vo_d4_m_02b_01", // 485
        "vo_d4_m_02c_01", // 486
        "vo_d4_m_02c_02",
        string.Empty,
        "vo_d4_m_02d_01", // 489
        "vo_d4_m_02d_02",
        "vo_d4_m_03a_01", // 491
        "vo_d4_m_03a_02",
        "vo_d4_m_03a_03",
        "vo_d4_m_03a_04",
        "vo_d4_m_03a_05",
        string.Empty,
        string.Empty,
        "vo_d4_m_03b_01", // 498
        "vo_d4_m_03b_02",
        string.Empty,
        "vo_d4_m_03c_01", // 501
        string.Empty,
        string.Empty,
        "vo_d4_m_03d_01", // 504
        string.Empty,
        "vo_d5_h_01a_01", // 506
        "vo_d5_h_01a_02",
        "vo_d5_h_01a_03",
        "vo_d5_h_01a_04",
        string.Empty,
        "vo_d5_h_01b_01", // 511
        "vo_d5_h_01b_02",
        "vo_d5_h_01b_03",
        string.Empty,
        "vo_d5_h_01c_01", // 515
        string.Empty,
        "vo_d5_h_01d_01", // 517
        "vo_d5_h_02a_01", // 518
        "vo_d5_h_02a_02",
        "vo_d5_h_02a_03",
        "vo_d5_h_02a_04",
        string.Empty,
        string.Empty,
        "vo_d5_h_02b_01", // 524
        "vo_d5_h_02b_02",
        "vo_d5_h_02b_03",
        "vo_d5_h_02c_01",
        string.Empty,
        "vo_d5_h_02d_01", // 529
        "vo_d5_h_03a_01", // 530
        "vo_d5_h_03a_02",
        "vo_d5_h_03a_03",
        "vo_d5_h_03a_04",
        "vo_d5_h_03a_05",
        string.Empty,
        "vo_d5_h_03b_01", // 536
        "vo_d5_h_03b_02",
        "vo_d5_h_03b_03",
        string.Empty,
        string.Empty,
        "vo_d5_h_03c_01", // 541
        string.Empty,
        "vo_d5_h_03d_01", // 543
        string.Empty,
        "vo_d5_i_01a_01", // 545
        "vo_d5_i_01a_02",
        "vo_d5_i_01a_03",
        "vo_d5_i_01a_04",
        "vo_d5_i_01a_05",
        "vo_d5_i_01a_06",
        "vo_d5_i_01a_07",
        string.Empty,
        string.Empty,
        "vo_d5_i_01b_01", // 554
        "vo_d5_i_01b_02",
        string.Empty,
        "vo_d5_i_01c_01", // 557
        "vo_d5_i_01c_02",
        string.Empty,
        "vo_d5_i_01d_01", // 560
        string.Empty,
        "vo_d5_i_02a_01", // 562
        "vo_d5_i_02a_02",
        "vo_d5_i_02a_03",
        "vo_d5_i_02a_04",
        "vo_d5_i_02a_05",
        "vo_d5_i_02a_06",
        "vo_d5_i_02a_07",
        string.Empty,
        "vo_d5_i_02b_01", // 570
        string.Empty,
        "vo_d5_i_02c_01", // 572
        string.Empty,
        "vo_d5_i_02d_01", // 574
        "vo_d5_i_03a_01", // 575
        "vo_d5_i_03a_02",
        "vo_d5_i_03a_03",
        string.Empty,
        "vo_d5_i_03b_01", // 579
        "vo_d5_i_03b_02",
        string.Empty,
        "vo_d5_i_03c_01", // 582
        string.Empty,
        "vo_d5_i_03d_01", // 584
        string.Empty,
        "vo_d5_m_01a_01", // 586
        "vo_d5_m_01a_02",
        "vo_d5_m_01a_03",
        "vo_d5_m_01a_04",
        "vo_d5_m_01a_05",
        string.Empty,
        string.Empty,
        string.Empty,
        "vo_d5_m_01b_01", // 594
        "vo_d5_m_01b_02",
        "vo_d5_m_01b_03",
        "vo_d5_m_01b_04",
        string.Empty,
        "vo_d5_m_01c_01", // 599
        "vo_d5_m_01d_01", // 600
        "vo_d5_m_02a_01", // 601
        "vo_d5_m_02a_02",
        "vo_d5_m_02a_03",
        "vo_d5_m_02a_04",
        "vo_d5_m_02a_05",
        string.Empty,
        string.Empty,
        "vo_d5_m_02b_01", // 608
        "vo_d5_m_02b_02",
        string.Empty,
        "vo_d5_m_02c_01", // 611
        "vo_d5_m_02c_02",
        "vo_d5_m_02c_03",
        string.Empty,
        string.Empty,
        "vo_d5_m_02d_01", // 616
        "vo_d5_m_03a_01", // 617
        "vo_d5_m_03a_02",
        "vo_d5_m_03a_03",
        "vo_d5_m_03a_04",
        string.Empty,
        string.Empty,
        string.Empty,
        "vo_d5_m_03b_01", // 624
        "vo_d5_m_03b_02",
        string.Empty,
        string.Empty,
        "vo_d5_m_03c_01", // 628
        string.Empty,
        string.Empty,
        string.Empty,
        string.Empty,
        string.Empty,
        string.Empty,
        string.Empty,
        "vo_d5_m_03d_01", // 636
        string.Empty,
        string.Empty,
        "vo_d6_h_01a_01", // 639
        "vo_d6_h_01a_02",
        string.Empty,
        "vo_d6_h_01b_01", // 642
        "vo_d6_h_01b_02",
        "vo_d6_h_01b_03",
        "vo_d6_h_01b_04",
        string.Empty,
        "vo_d6_h_01c_01", // 647
        string.Empty,
        "vo_d6_h_01d_01", // 649
        string.Empty,
        "vo_d6_h_02a_01", // 651
        "vo_d6_h_02a_02",
        "vo_d6_h_02a_03",
        "vo_d6_h_02a_04",
        string.Empty,
        string.Empty,
        "vo_d6_h_02b_01", // 657
        "vo_d6_h_02b_02",
        string.Empty,
        "vo_d6_h_02c_01", // 660
        string.Empty,
        "vo_d6_h_02d_01", // 662
        "vo_d6_h_02d_02",
        "vo_d6_h_02d_03",
        string.Empty,
        "vo_d6_h_03a_01", // 666
        "vo_d6_h_03a_02",
        "vo_d6_h_03a_03",
        string.Empty,
        "vo_d6_h_03b_01", // 670
        string.Empty,
        "vo_d6_h_03c_01", // 672
        string.Empty,
        "vo_d6_h_03d_01", // 674
        "vo_d6_h_03d_02",
        string.Empty,
        "vo_d6_i_01a_01", // 677
        "vo_d6_i_01a_02",
        "vo_d6_i_01a_03",
        "vo_d6_i_01a_04",
        string.Empty,
        "vo_d6_i_01b_01", // 682
        "vo_d6_i_01b_02",
        "vo_d6_i_01c_01",
        string.Empty,
        "vo_d6_i_01d_01", // 686
        "vo_d6_i_02a_01",
        "vo_d6_i_02a_02",
        "vo_d6_i_02a_03",
        string.Empty,
        "vo_d6_i_02b_01", // 691
        "vo_d6_i_02b_02",
        "vo_d6_i_02b_03",
        string.Empty,
        string.Empty,
        string.Empty,
        string.Empty,
        "vo_d6_i_02c_01", // 698
        string.Empty,
        "vo_d6_i_02d_01", // 700
        string.Empty,
        "vo_d6_i_03a_01", // 702
        "vo_d6_i_03a_02",
        "vo_d6_i_03a_03",
        string.Empty,
        string.Empty,
        string.Empty,
        string.Empty,
        string.Empty,
        string.Empty,
        string.Empty,
        "vo_d6_i_03b_01", // 712
        "vo_d6_i_03b_02",
        "vo_d6_i_03c_01",
        string.Empty,
        "vo_d6_i_03d_01", // 716
        "vo_d6_i_03d_02",
        "vo_d6_m_01a_01", // 718
        "vo_d6_m_01a_02",
        string.Empty,
        string.Empty,
        "vo_d6_m_01b_01", // 722
        "vo_d6_m_01c_01", // 723
        "vo_d6_m_01d_01", // 724
        string.Empty,
        "vo_d6_m_02a_01", // 726
        "vo_d6_m_02a_02",
        "vo_d6_m_02a_03",
        "vo_d6_m_02a_04",
        string.Empty,
        string.Empty,
        string.Empty,
        "vo_d6_m_02b_01", // 733
        "vo_d6_m_02b_02",
        "vo_d6_m_02c_01", // 735
        "vo_d6_m_02c_02",
        "vo_d6_m_02d_01", // 737
        string.Empty,
        "vo_d6_m_03a_01", // 739
        "vo_d6_m_03a_02",
        "vo_d6_m_03a_03",
        "vo_d6_m_03a_04",
        string.Empty,
        string.Empty,
        string.Empty,
        string.Empty,
        "vo_d6_m_03b_01", // 747
        "vo_d6_m_03b_02",
        string.Empty,
        "vo_d6_m_03c_01", // 750
        "vo_d6_m_03c_02",
        string.Empty,
        string.Empty,
        "vo_d6_m_03d_01", // 754
        "vo_d6_m_03d_02",
        string.Empty,
        "vo_hello_a_01", // 757
        "vo_hello_a_02",
        "vo_hello_a_03",
        "vo_hello_a_04",
        "vo_hello_a_05",
        "vo_hello_a_06",
        "vo_hello_a_07",
        "vo_hello_b_01", // 764
        "vo_hello_b_02",
        "vo_hello_b_03",
        "vo_hello_b_04",
        "vo_hello_b_05",
        "vo_hello_b_06",
        "vo_hello_b_07",
        "vo_hello_c_01", // 771
        "vo_hello_c_02",
        "vo_hello_c_03",
        "vo_hello_c_04",
        "vo_hello_c_05",
        "vo_hello_c_06",
        "vo_hello_c_07",
        "vo_hello_d_01", // 778
        "vo_hello_d_02",
        "vo_hello_e_01", // 780
        "vo_order_a_01", // 781
        "vo_order_b_01", // 782
        "vo_order_b_02",
        "vo_order_c_01", // 784
        "vo_order_c_02",
        "vo_order_d_01", // 786
        "vo_order_d_02",
        "vo_order_e_01", // 788
        "vo_order_e_02",
        "vo_set_001",
        "vo_set_002",
        "vo_set_003",
        "vo_help_01", // 793
        "vo_help_02",
        "vo_look_01",
        "vo_look_02",
        "vo_end_a_01", // 797
        "vo_end_a_02",
        "vo_end_a_03",
        "vo_end_a_04",
        "vo_end_a_05",
        "vo_end_a_06",
        "vo_end_a_07",
        "vo_end_a_08",
        "vo_end_a_09",
        "vo_end_a_10",
        "vo_end_a_11",
        "vo_end_a_12",
        "vo_end_a_13",
        string.Empty,
        "vo_end_b_01", // 811
        "vo_end_b_02",
        "vo_end_b_03",
        "vo_end_b_04",
        "vo_end_b_05",
        "vo_end_c_01", // 816
        "vo_end_c_02",
        "vo_end_c_03",
        "vo_end_c_04",
        "vo_end_c_05",
        "vo_end_c_06",
        "vo_end_c_07",
        "vo_d1_h_01b_05",
        string.Empty,
        string.Empty,
        string.Empty,
        "vo_d3_h_01b_06",
        string.Empty,
        "vo_d3_m_01b_02",
        string.Empty,
        string.Empty,
        string.Empty,
        string.Empty,
        string.Empty,
        string.Empty,
        string.Empty,
        string.Empty,
        "vo_wait_001", // 838
        "vo_wait_002",
        "vo_wait_003",
        "vo_wait_004",
        "vo_wait_005",
        "vo_wait_006",
        "vo_wait_007",
        "vo_order_b_03", // 845
        "vo_order_c_03",
        "vo_order_d_03",
        "vo_end_b_06", // 848
        "vo_end_c_08", // 849
    };

    /// <summary>
    /// 名前の取得
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static string GetName(VoiceTable.ID id)
    {
        // Only the upper bound is checked, so id must be non-negative. Any value from 0 to 849 is
        // read straight from the array, including unused ones, which give string.Empty.
        if ((int)id < nameArray_.Length)
        {
            // Example: ID.VO_HELLO_A_01 is 757, so this returns nameArray_[757], which is
            // "vo_hello_a_01".
            return nameArray_[(int)id];
        }

        // Reached for MAX and for any cast value of 850 or more. The caller gets an empty string,
        // the same result as for an unused slot.
        return string.Empty;
    }

    /// <summary>
    /// ID取得
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static VoiceTable.ID GetID(string name)
    {
        // Enum.GetNames and Enum.GetValues list members in the same order, sorted by underlying
        // value. So an index found in one array names the matching element of the other.
        System.Array name_array = System.Enum.GetNames(typeof(VoiceTable.ID));
        // Both arrays are built again on every call, since GetID keeps no cache of them.
        System.Array id_array = System.Enum.GetValues(typeof(VoiceTable.ID));

        // Matching uses string.Equals on the enum member name, so it is case-sensitive. It expects
        // "VO_HELLO_A_01", not the lowercase asset name "vo_hello_a_01" stored in nameArray_; the
        // lowercase form finds nothing and ends in INVALID. name must not be null, since Equals is
        // called on it.
        int index = System.Array.FindIndex(name_array as string[],
            match => name.Equals(match));

        // FindIndex returns -1 when no member name matches, and this check turns that into the
        // INVALID result.
        if (0 <= index && index < id_array.Length)
        {
            // Example: "VO_END_B_06" is found at the position of value 848 in the sorted arrays,
            // and the boxed value read here unboxes to ID.VO_END_B_06.
            object value = id_array.GetValue(index);
            return (VoiceTable.ID)value;
        }

        // Also the result for an empty string, since no member name is empty. The name "INVALID"
        // reaches the same value through the branch above.
        return VoiceTable.ID.INVALID;
    }

    /// <summary>
    /// ボイスパス
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static string GetPath(VoiceTable.ID id)
    {
        // name is never null here: entries are literals or string.Empty, and out-of-range ids give
        // string.Empty.
        string name = GetName(id);

        // An empty name is returned unchanged, without ROOT_PATH, so a caller can test for empty
        // to detect an unknown or unused id. Otherwise ID.VO_BYE_A_01, for example, gives
        // "Audio/Voice/vo_bye_a_01".
        return string.IsNullOrEmpty( name ) ? name : (ROOT_PATH + name);
    }

    /// <summary>
    /// テーブルに名前登録
    /// </summary>
    public static void RegistTable()
    {
        // Registration goes through the singleton. If it is null, the method returns without
        // registering anything and keeps no record to try again, so it must be called once
        // MgrVoice.Instance exists.
        Prirobex.MgrVoice inst = Prirobex.MgrVoice.Instance;

        if (inst != null)
        {
            // The declared values are fetched once and then searched on every pass, so the check
            // below is a linear scan for each array position.
            System.Array actual_id_array = System.Enum.GetValues(typeof(VoiceTable.ID));
            // offset stays INVALID (0) for the whole loop. Each pass calls Add on it with the loop
            // index to get the ID that is checked and registered.
            VoiceTable.ID offset = VoiceTable.ID.INVALID;

            // The loop follows the array length, not MAX, so it visits positions 0 to 849 and
            // nothing beyond the last name.
            for (int i = 0; i < VoiceTable.nameArray_.Length; ++i)
            {
                // The ID obtained here is both checked against the declared values and passed to
                // Regist with nameArray_[i]. For names to reach the right voices, it has to
                // correspond to index i.
                VoiceTable.ID regist = offset.Add(i);

                // Exists compares regist against every declared value. A name placed at an index
                // that no member uses is therefore never registered, even if the entry is not
                // empty.
                bool exists = System.Array.Exists(actual_id_array as VoiceTable.ID[],
                    (obj) => { return obj == regist; });

                // Positions that no member uses and those with an empty name (INVALID and the padding
                // slots in nameArray_) are skipped so they are never registered.
                if (exists == false || string.IsNullOrEmpty(VoiceTable.nameArray_[i]))
                {
                    // Examples: i = 0 (INVALID, empty name) and i = 24 (no member, empty name)
                    // both land here, as do the padding runs such as 245 to 251.
                    continue;
                }

                // For i = 757 this passes the hello ID with "Audio/Voice/vo_hello_a_01". The path
                // is built the same way as in GetPath, so both produce the same string for a given
                // ID.
                inst.Regist(regist, ROOT_PATH + VoiceTable.nameArray_[i]);
            }
        }
    }
};
