/*
 * Pops a word image in with a bounce, holds it, then shrinks it away, using a DOTween sequence.
 * The parameterless Show reuses the current sprite. The other overload loads the sprite from a
 * prefab path, waits an optional delay, and spawns a score particle for three specific words when
 * the grow tween starts.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UITipWord : MonoBehaviour
{
	private Image imageWord;

	private void Awake()
	{
		imageWord = transform.Find("Image").GetComponent<Image>();
		// Starting at zero scale keeps the word hidden until a Show call animates it.
		imageWord.transform.localScale = Vector3.zero;
	}

	public void Show()
	{
		imageWord.transform.localScale = Vector3.zero;
		Sequence seq = DOTween.Sequence();
		seq.Append(imageWord.transform.DOScale(Vector3.one, 0.7f).SetEase(Ease.OutBounce)).AppendInterval(1f)
		.Append(imageWord.transform.DOScale(Vector3.zero, 0.7f).SetEase(Ease.InBack));
	}

	public void Show(string wordPath, float delay = 0)
	{
		imageWord.sprite = Resources.Load<GameObject>(wordPath).GetComponent<SpriteRenderer>().sprite;
		// Native size makes the image match the loaded sprite before it is scaled.
		imageWord.SetNativeSize();

		imageWord.transform.localScale = Vector3.zero;
		Sequence seq = DOTween.Sequence();
		// The whole sequence lasts delay plus 2.1 seconds: 0.7 to grow, 0.7 to hold and 0.7 to
		// shrink.
		seq.AppendInterval(delay)
		.Append(imageWord.transform.DOScale(Vector3.one, 0.7f).SetEase(Ease.OutBounce).OnStart(() =>
		{
			//检查是否有粒子特效
			if (wordPath == "Textures/word/word_amaze" ||
					wordPath == "Textures/word/word_excited" ||
					wordPath == "Textures/word/word_incredible")
			{
				ParticleManager.Instance.SpawnParticle("Effects/Common/effect_score_middle", imageWord.transform.position, null, -1);
			}
		})).AppendInterval(0.7f)
				.Append(imageWord.transform.DOScale(Vector3.zero, 0.7f).SetEase(Ease.InBack));
	}
}   // UITipWord
