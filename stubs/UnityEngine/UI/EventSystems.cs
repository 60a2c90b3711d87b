// Stands in for Unity's UnityEngine.EventSystems API (UIBehaviour, EventSystem, ExecuteEvents, event data).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void OnDisable() { }
		protected virtual void OnRectTransformDimensionsChange() { }
	}

	public class EventSystem : UIBehaviour
	{
		static List<EventSystem> systems = new List<EventSystem>();
		public static EventSystem current { get { systems.RemoveAll(s => s == null); return systems.LastOrDefault(); } }
		public GameObject currentSelectedGameObject { get; private set; }

		protected override void OnEnable() { systems.Remove(this); systems.Add(this); }
		protected override void OnDisable() { systems.Remove(this); }

		// The input module on this object: Submit (Return, joypad A) presses the selected control.
		void Update()
		{
			// Submit reaches IPointerClickHandler here, where Unity's input module sends it to
			// ISubmitHandler.
			if (currentSelectedGameObject != null && currentSelectedGameObject.activeInHierarchy && (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.JoystickButton0)))
				ExecuteEvents.Execute(currentSelectedGameObject, new PointerEventData(this) { button = PointerEventData.InputButton.Left }, ExecuteEvents.pointerClickHandler);
		}

		public void SetSelectedGameObject(GameObject selected)
		{
			if (selected == currentSelectedGameObject) return;
			// The previous selection gets no OnDeselect here, unlike Unity.
			currentSelectedGameObject = selected;
			ExecuteEvents.Execute(selected, new BaseEventData(this), ExecuteEvents.selectHandler);
		}
	}

	public class BaseEventData
	{
		readonly EventSystem system;
		public BaseEventData(EventSystem eventSystem) { system = eventSystem; }
		internal GameObject selectedObject { set { system.SetSelectedGameObject(value); } }
	}

	public enum MoveDirection { Left, Up, Right, Down, None }

	public class AxisEventData : BaseEventData
	{
		public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }
		public MoveDirection moveDir { get; set; }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left, Right }
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public InputButton button { get; set; }
		public int clickCount { get; set; }
		public Vector2 delta { get; set; }
	}

	public interface IEventSystemHandler { }
	public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }
	// Host-facing: what a scene's EventTrigger (Select) would reach, e.g. a handler taking BaseEventData.
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
		public static EventFunction<IMoveHandler> moveHandler { get; } = (h, e) => h.OnMove((AxisEventData)e);
		public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, e) => h.OnPointerClick((PointerEventData)e);
		public static EventFunction<ISelectHandler> selectHandler { get; } = (h, e) => h.OnSelect(e);

		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			if (target == null || !target.activeInHierarchy) return false;
			var hs = target.comps.Where(c => c is T && ((Behaviour)c).isActiveAndEnabled).ToList();
			foreach (var h in hs) functor((T)(object)h, eventData);
			return hs.Count > 0;
		}
	}
}
