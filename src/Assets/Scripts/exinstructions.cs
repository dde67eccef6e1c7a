/*
 * Keeps a guide image in step with the globally selected exercise code. Each frame, Update
 * compares globals.iSelectedVideo with the last code it handled, kept in iPrev. Only when the code
 * changes does it look the new code up in one switch and set imgTarget's sprite to one of seven
 * posture sprites. Shared state is read-only here: the component never writes the global code.
 * Sprites and the target Image must be assigned before a listed code is first selected.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleSQL;

/// <summary>
/// The class has no public methods, so other code can change the image only by changing
/// globals.iSelectedVideo; Unity calls Update itself.
/// </summary>
public class exinstructions : MonoBehaviour
{

    /// <summary>
    /// The UI Image whose sprite is replaced. If it is null, the first listed code throws in
    /// Update, and because iPrev has already been updated, that code is not retried on later
    /// frames.
    /// </summary>
    public Image imgTarget;
    /// <summary>
    /// Posture sprites picked by the switch below, each used by at least one case. The two stick
    /// and three rubberband variants are used only in the 700 and 800 blocks. An unassigned sprite
    /// field makes the matching cases set a null sprite.
    /// </summary>
    public Sprite exGuideImage_Sit, exGuideImage_Stand, exGuideImage_Sit_Stand, exGuideImage_Sit_Rubberband, exGuideImage_Stand_Rubberband, exGuideImage_Sit_Stand_Rubberband, exGuideImage_Stand_Stick;

    /// <summary>
    /// Last code that was handled. It starts at 0, so any nonzero selection already present on the
    /// first frame counts as a change. A selection of 0 is skipped, and 0 has no case anyway.
    /// </summary>
    int iPrev;
    // Start is called before the first frame update
    void Start()
    {
    }

    /// <summary>
    /// Polls every frame and does the lookup only on a change, so an unchanged selection costs one
    /// integer comparison.
    /// </summary>
    void Update()
    {
        
        
        // Example: iPrev is 0 and the global becomes 802. They differ, so iPrev becomes 802 and
        // the rubberband sit/stand sprite is set. On the next frame 802 equals 802 and nothing is
        // done.
        if (iPrev != globals.iSelectedVideo)
        {
            // iPrev is stored before the switch, so an unknown code or a thrown exception still
            // marks the code as handled.
            iPrev = globals.iSelectedVideo;

            // Codes are grouped by the Korean header comments in blocks of one hundred: 101 to 111
            // are the first block and 1001 to 1013 the tenth. Numbers missing inside a block fall
            // to the default case.
            switch (globals.iSelectedVideo)
            {
                //--> 체중 이동
                case 101:
                    // All of 101 to 106 share the sit-and-stand sprite. Each case is written out
                    // separately, so changing one code's sprite means editing only its own case.
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;
                case 102:
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;
                case 103:
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;
                case 104:
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;
                case 105:
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;
                case 106:
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;
                case 107:
                    // 107 and 108 are the only seated-only codes in the first block; 109 to 111
                    // return to sit-and-stand.
                    imgTarget.sprite = exGuideImage_Sit;
                    break;
                case 108:
                    imgTarget.sprite = exGuideImage_Sit;
                    break;
                case 109:
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;
                case 110:
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;
                case 111:
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;

                //--> 팔 다리
                case 201:
                    // 201 and 209 use the standing sprite and 206 the seated one; the other
                    // 200-block codes use sit-and-stand.
                    imgTarget.sprite = exGuideImage_Stand;
                    break;
                case 202:
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;
                case 203:
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;
                case 204:
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;
                case 205:
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;
                case 206:
                    imgTarget.sprite = exGuideImage_Sit;
                    break;
                case 207:
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;
                case 208:
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;
                case 209:
                    imgTarget.sprite = exGuideImage_Stand;
                    break;
                case 210:
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;
                case 211:
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;
                case 212:
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;
                // 213 to 215 have no case and leave the previous sprite showing; 216 is the only
                // listed code past 212 in this block.
                case 216:
                    imgTarget.sprite = exGuideImage_Stand;
                    break;


                //--> 방향 전환
                case 301:
                    // The 300 block mixes seated (301, 303, 306, 307), standing (304, 305, 308,
                    // 309) and sit-and-stand (302) sprites.
                    imgTarget.sprite = exGuideImage_Sit;
                    break;
                case 302:
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;
                case 303:
                    imgTarget.sprite = exGuideImage_Sit;
                    break;
                case 304:
                    imgTarget.sprite = exGuideImage_Stand;
                    break;
                case 305:
                    imgTarget.sprite = exGuideImage_Stand;
                    break;
                case 306:
                    imgTarget.sprite = exGuideImage_Sit;
                    break;
                case 307:
                    imgTarget.sprite = exGuideImage_Sit;
                    break;
                case 308:
                    imgTarget.sprite = exGuideImage_Stand;
                    break;
                case 309:
                    imgTarget.sprite = exGuideImage_Stand;
                    break;

                //--> 위/옆 보기
                case 401:
                    // Every listed code in the 400 and 500 blocks maps to sit-and-stand.
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;
                case 402:
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;
                case 403:
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;
                case 404:
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;
                case 405:
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;

                //--> 중력 극복
                case 501:
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;
                case 502:
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;
                case 503:
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;
                case 504:
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;

                //--> 방향 유지
                case 601:
                    // 601 to 607 and 614 all use the standing sprite.
                    imgTarget.sprite = exGuideImage_Stand;
                    break;
                case 602:
                    imgTarget.sprite = exGuideImage_Stand;
                    break;
                case 603:
                    imgTarget.sprite = exGuideImage_Stand;
                    break;
                case 604:
                    imgTarget.sprite = exGuideImage_Stand;
                    break;
                case 605:
                    imgTarget.sprite = exGuideImage_Stand;
                    break;
                case 606:
                    imgTarget.sprite = exGuideImage_Stand;
                    break;
                case 607:
                    imgTarget.sprite = exGuideImage_Stand;
                    break;
                // Unknown codes change nothing, so the image keeps whatever sprite the previous
                // code set. For example, after 802 a selection of 999 still shows the rubberband
                // sprite.
                default:
                    break;

                // Placed after default, but C# matches cases by value, not by position, so 614 is
                // still selected normally and the default covers only unlisted codes.
                case 614:
                    imgTarget.sprite = exGuideImage_Stand;
                    break;

                //--> 시각 운동
                case 701:
                    // Every code from 701 to 706 uses the stick sprite, and no other code does.
                    imgTarget.sprite = exGuideImage_Stand_Stick;
                    break;
                case 702:
                    imgTarget.sprite = exGuideImage_Stand_Stick;
                    break;
                case 703:
                    imgTarget.sprite = exGuideImage_Stand_Stick;
                    break;
                case 704:
                    imgTarget.sprite = exGuideImage_Stand_Stick;
                    break;
                case 705:
                    imgTarget.sprite = exGuideImage_Stand_Stick;
                    break;
                case 706:
                    imgTarget.sprite = exGuideImage_Stand_Stick;
                    break;

                //--> 제자리 걷기
                case 801:
                    // The 800 block picks one rubberband sprite per code: seated for 801 and 803,
                    // sit-and-stand for 802 and 805, standing for 804 and 806.
                    imgTarget.sprite = exGuideImage_Sit_Rubberband;
                    break;
                case 802:
                    imgTarget.sprite = exGuideImage_Sit_Stand_Rubberband;
                    break;
                case 803:
                    imgTarget.sprite = exGuideImage_Sit_Rubberband;
                    break;
                case 804:
                    imgTarget.sprite = exGuideImage_Stand_Rubberband;
                    break;
                case 805:
                    imgTarget.sprite = exGuideImage_Sit_Stand_Rubberband;
                    break;
                case 806:
                    imgTarget.sprite = exGuideImage_Stand_Rubberband;
                    break;

                //--> 빠른 걷기
                case 901:
                    // 901 uses sit-and-stand; 902 and 903 use seated.
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;
                case 902:
                    imgTarget.sprite = exGuideImage_Sit;
                    break;
                case 903:
                    imgTarget.sprite = exGuideImage_Sit;
                    break;

                //--> 방향 전환 걷기
                case 1001:
                    // 1001 to 1007 and 1013 all use the standing sprite; 1008 to 1012 fall to
                    // default.
                    imgTarget.sprite = exGuideImage_Stand;
                    break;
                case 1002:
                    imgTarget.sprite = exGuideImage_Stand;
                    break;
                case 1003:
                    imgTarget.sprite = exGuideImage_Stand;
                    break;
                case 1004:
                    imgTarget.sprite = exGuideImage_Stand;
                    break;
                case 1005:
                    imgTarget.sprite = exGuideImage_Stand;
                    break;
                case 1006:
                    imgTarget.sprite = exGuideImage_Stand;
                    break;
                case 1007:
                    imgTarget.sprite = exGuideImage_Stand;
                    break;
                case 1013:
                    imgTarget.sprite = exGuideImage_Stand;
                    break;

                //--> 중력 변환
                case 1101:
                    // The 1100 block splits between sit-and-stand (1101, 1102, 1104, 1108) and
                    // seated (1103, 1105 to 1107).
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;
                case 1102:
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;
                case 1103:
                    imgTarget.sprite = exGuideImage_Sit;
                    break;
                case 1104:
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;
                case 1105:
                    imgTarget.sprite = exGuideImage_Sit;
                    break;
                case 1106:
                    imgTarget.sprite = exGuideImage_Sit;
                    break;
                case 1107:
                    imgTarget.sprite = exGuideImage_Sit;
                    break;
                case 1108:
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;


                //--> 성인 - 공
                case 1201:
                    // 1201 to 1207, 1209 and 1212 use the standing sprite; 1208, 1210 and 1211
                    // keep the previous image.
                    imgTarget.sprite = exGuideImage_Stand;
                    break;
                case 1202:
                    imgTarget.sprite = exGuideImage_Stand;
                    break;
                case 1203:
                    imgTarget.sprite = exGuideImage_Stand;
                    break;
                case 1204:
                    imgTarget.sprite = exGuideImage_Stand;
                    break;
                case 1205:
                    imgTarget.sprite = exGuideImage_Stand;
                    break;
                case 1206:
                    imgTarget.sprite = exGuideImage_Stand;
                    break;
                case 1207:
                    imgTarget.sprite = exGuideImage_Stand;
                    break;
                case 1209:
                    imgTarget.sprite = exGuideImage_Stand;
                    break;
                case 1212:
                    imgTarget.sprite = exGuideImage_Stand;
                    break;

                //--> 성인 - 막대
                case 1301:
                    // Each of 1301 to 1304 differs: sit-and-stand, seated, standing, then
                    // sit-and-stand again.
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;
                case 1302:
                    imgTarget.sprite = exGuideImage_Sit;
                    break;
                case 1303:
                    imgTarget.sprite = exGuideImage_Stand;
                    break;
                case 1304:
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;

                //--> 성인 - 타겟
                case 1401:
                    // 1401 to 1404 all use the standing sprite.
                    imgTarget.sprite = exGuideImage_Stand;
                    break;
                case 1402:
                    imgTarget.sprite = exGuideImage_Stand;
                    break;
                case 1403:
                    imgTarget.sprite = exGuideImage_Stand;
                    break;
                case 1404:
                    imgTarget.sprite = exGuideImage_Stand;
                    break;

                //--> 성인 - 기타
                case 1501:
                    // Only 1506 and 1510 use sit-and-stand in this block; 1501, 1503, 1504 and
                    // 1507 are seated, and 1502, 1505, 1508 and 1509 have no case.
                    imgTarget.sprite = exGuideImage_Sit;
                    break;
                case 1503:
                    imgTarget.sprite = exGuideImage_Sit;
                    break;
                case 1504:
                    imgTarget.sprite = exGuideImage_Sit;
                    break;
                case 1506:
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;
                case 1507:
                    imgTarget.sprite = exGuideImage_Sit;
                    break;
                case 1510:
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;

                //--> 성인 - 장애물
                case 1601:
                    // 1601 and 1604 to 1609 use the standing sprite; 1602 and 1603 fall to
                    // default.
                    imgTarget.sprite = exGuideImage_Stand;
                    break;
                case 1604:
                    imgTarget.sprite = exGuideImage_Stand;
                    break;
                case 1605:
                    imgTarget.sprite = exGuideImage_Stand;
                    break;
                case 1606:
                    imgTarget.sprite = exGuideImage_Stand;
                    break;
                case 1607:
                    imgTarget.sprite = exGuideImage_Stand;
                    break;
                case 1608:
                    imgTarget.sprite = exGuideImage_Stand;
                    break;
                case 1609:
                    imgTarget.sprite = exGuideImage_Stand;
                    break;

                //--> 성인 - 계단
                case 1617:
                    // Only 1617, 1625 and 1629 are listed in this group; they share the 1600 range
                    // with the block above, and all three use the standing sprite.
                    imgTarget.sprite = exGuideImage_Stand;
                    break;
                case 1625:
                    imgTarget.sprite = exGuideImage_Stand;
                    break;
                case 1629:
                    imgTarget.sprite = exGuideImage_Stand;
                    break;

                //--> 당뇨병
                case 1701:
                    // Every listed 1700 code (1701 to 1704, 1707, 1708, 1712) uses sit-and-stand.
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;
                case 1702:
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;
                case 1703:
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;
                case 1704:
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;
                case 1707:
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;
                case 1708:
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;
                // 1712 is the highest code handled; any larger value reaches the default case and
                // leaves the image unchanged.
                case 1712:
                    imgTarget.sprite = exGuideImage_Sit_Stand;
                    break;
            }
        }
    }
}
