/*
 * Fills one icon entry with a sprite and its count and shows it. SetICo both sets the content and
 * activates the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModuleIcoScript : MonoBehaviour
{
	public Image IcoImg;
	
	public Text ModelCount;
	
	public ModuleIcoScript()
	{
	}
	
	private void Start()
	{
	}
	
	public void SetICo(Sprite sp, int icoCount)
	{
		this.IcoImg.sprite = sp;
		this.ModelCount.text = icoCount + string.Empty;
		base.gameObject.SetActive(true);
	}
	
	private void OnDisable()
	{
		base.gameObject.SetActive(false);
	}
}
