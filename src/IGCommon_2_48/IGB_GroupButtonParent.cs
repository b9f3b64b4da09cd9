using UnityEngine;

namespace LordeLix.IGCommon_2_48
{
	/// <summary>
	/// Owner of a radio group of IGB_GroupButtonChild buttons: selecting one child deselects the
	/// others.
	/// </summary>
	public class IGB_GroupButtonParent : MonoBehaviour
	{
		[SerializeField]
		protected bool selectFirstByDefault;

		protected IGB_GroupButtonChild[] buttonGroup = new IGB_GroupButtonChild[0];

		/// <summary>
		/// Collects the child buttons in hierarchy order; each child's _index is its place here.
		/// </summary>
		protected virtual void Start()
		{
			buttonGroup = GetComponentsInChildren<IGB_GroupButtonChild>();

			for (int i = 0; i < buttonGroup.Length; i++)
			{
				buttonGroup[i]._index = i;
				buttonGroup[i]._groupParent = this;
			}

			if (buttonGroup.Length > 0 && selectFirstByDefault)
			{
				ButtonGroupHandler(0);
			}
		}

		/// <summary>
		/// Shown again, the selected child gets its highlight back.
		/// </summary>
		protected virtual void OnEnable()
		{
			for (int i = 0; i < buttonGroup.Length; i++)
			{
				if (buttonGroup[i]._selected)
				{
					buttonGroup[i].SpriteChangeHighlight();
				}
			}
		}

		/// <summary>
		/// Selects the child at id and deselects every other one.
		/// </summary>
		public virtual void ButtonGroupHandler(int id)
		{
			for (int i = 0; i < buttonGroup.Length; i++)
			{
				buttonGroup[i]._selected = (i == id);
				if (i == id)
				{
					buttonGroup[i].SpriteChangeHighlight();
				}
				else
				{
					buttonGroup[i].SpriteChangeActive();
				}
			}
		}
	}
}
