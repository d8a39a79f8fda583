/*
 * Keeps every default of TutorialStage_ClickButton: the character-select button and
 * tut_char_sel_clicked.
 */
using UnityEngine;

public class TutorialStage_1_3 : TutorialStage_ClickButton
{
}
