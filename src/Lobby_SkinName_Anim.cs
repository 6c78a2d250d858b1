/*
 * Places the from and to points of a TweenTransform symmetrically around the centre and sets its
 * duration, so a skin name wider than its slot scrolls back and forth, or stays still when it
 * nearly fits.
 */
using UnityEngine;

public class Lobby_SkinName_Anim : MonoBehaviour 
{
	public UILabel		skinName_Label;

	public Transform	from;
	public Transform	to;

	/// <summary>
	/// Half-widths of the slot used by Init and Init_Observer.
	/// </summary>
	const float skinName_width_half = 78f;
	const float place_width_half	= 48f;
	const int 	MIN_GAP_SIZE 		= 3;



	public void Init()
	{
		// Offset is half the label width minus the slot half-width. For example, width 200 gives
		// 100 - 78 = 22, so points at +22 and -22; width 160 gives 2, which is below 3 and becomes
		// 0.
		float name_width_half 		= skinName_Label.width * 0.5f;
		float middle_value			= name_width_half - skinName_width_half;

		//최소 움직임 값 보정
		if(middle_value < MIN_GAP_SIZE)
			middle_value = 0; 

		from.transform.localPosition 	= new Vector3(middle_value, 0f, 0f);
		to.transform.localPosition 		= new Vector3(-middle_value, 0f, 0f);
		// 0.1 seconds per unit of offset: 22 gives 2.2 seconds, and 0 gives no movement.
		base.transform.GetComponent<TweenTransform>().duration = middle_value * 0.1f;
	}

	/// <summary>
	/// Same as Init with the narrower slot: width 120 gives 60 - 48 = 12, so points at ±12 and a
	/// 1.2-second tween.
	/// </summary>
	public void Init_Observer()
	{
		float name_width_half 		= skinName_Label.width * 0.5f;
		float middle_value			= name_width_half - place_width_half;

		//최소 움직임 값 보정
		if(middle_value < MIN_GAP_SIZE)
			middle_value = 0; 

		from.transform.localPosition 	= new Vector3(middle_value, 0f, 0f);
		to.transform.localPosition 		= new Vector3(-middle_value, 0f, 0f);
		base.transform.GetComponent<TweenTransform>().duration = middle_value * 0.1f;
	}

}
