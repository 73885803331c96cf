// Stand-in for the Unity engine: UnityEngine.UI widgets (Image, Text, Button, InputField) as state.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Filled }

        float fill = 1;
        // Under its serialized name, as "type" names the component in a prefab file.
        [SerializeField] Type m_Type;

        public Sprite sprite { get; set; }
        public Type type { get { return m_Type; } set { m_Type = value; } }
        public bool fillClockwise { get; set; } = true;

        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }

        public void SetNativeSize()
        {
            if (sprite != null && rectTransform != null)
            {
                rectTransform.sizeDelta = sprite.rect.size;
            }
        }
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        // Interactable and not blocked by a CanvasGroup above it.
        public bool IsInteractable()
        {
            if (!interactable)
            {
                return false;
            }
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && !g.interactable)
                {
                    return false;
                }
            }
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        /// <summary>
        /// The event data is ignored here; Unity's Button reacts only to left-button clicks.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
            {
                onClick.Invoke();
            }
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }

        string value = "";

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();

        public string text
        {
            get { return value; }
            set
            {
                string v = value ?? "";
                if (v == this.value)
                {
                    return;
                }
                this.value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }

    /// <summary>
    /// Offers no way to add vertices or triangles here, so both lists stay empty and mesh effects
    /// see no vertices; Unity's VertexHelper is filled from the graphic's mesh.
    /// </summary>
    public class VertexHelper
    {
        readonly System.Collections.Generic.List<UIVertex> verts = new System.Collections.Generic.List<UIVertex>();
        readonly System.Collections.Generic.List<int> indices = new System.Collections.Generic.List<int>();

        public int currentVertCount => verts.Count;
        public void PopulateUIVertex(ref UIVertex vertex, int i) => vertex = verts[i];
        public void SetUIVertex(UIVertex vertex, int i) => verts[i] = vertex;

        // The triangle stream: one vertex per triangle corner.
        public void GetUIVertexStream(System.Collections.Generic.List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in indices)
            {
                stream.Add(verts[i]);
            }
        }
    }
}
