/*
 * Waits one frame, then finds the caret child named after the input field. It gives that child's
 * renderer the default UI material with a white texture. When no field is assigned, it falls back
 * to the field on this object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;

public class SetInputFieldTexture : UIBehaviour
{
	public InputField inputField;           //редактируемый объект

	IEnumerator Start()
	{
		yield return null;                 //ждем

		if (inputField == null)
			inputField = GetComponent<InputField>();
		if (inputField != null)
			inputField.transform.Find(inputField.transform.name + " Input Caret")    //находим курсор ввода
				.GetComponent<CanvasRenderer>().SetMaterial(Graphic.defaultGraphicMaterial,
			Texture2D.whiteTexture);     //задаем текстуру
	}
}
