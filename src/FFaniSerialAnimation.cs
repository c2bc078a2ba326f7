/// <summary>
/// A group of animations (FFani.Serial, FFani.Parallel): serial runs them one after another,
/// each from the moment the one before it ended; parallel runs them together and finishes with
/// the last. A member whose target was destroyed ends the group quietly.
/// </summary>
public class FFaniSerialAnimation : FFaniMation
{
	FFaniMation[] list;
	bool parallel;
	int index;

	public FFaniSerialAnimation () : this (new FFaniMation[0], false)
	{
	}

	internal FFaniSerialAnimation (FFaniMation[] list, bool parallel) : base (null, null, null, null, 0f, 0f)
	{
		this.list = list;
		this.parallel = parallel;
	}

	internal override void Reset ()
	{
		base.Reset ();
		index = 0;
		for (int i = 0; i < list.Length; i++) {
			if (parallel || i == 0)
				list [i].Reset ();
		}
	}

	protected override float Run (float dt)
	{
		if (parallel) {
			float left = dt;
			bool running = false;
			foreach (FFaniMation ani in list) {
				if (ani.state != "running")
					continue;
				float aniLeft = ani.Advance (dt);
				if (ani.state == "stopped") {
					state = "stopped";
					return 0f;
				}
				if (ani.state == "running")
					running = true;
				else if (aniLeft < left)
					left = aniLeft;
			}
			return running ? -1f : left;
		}
		while (index < list.Length) {
			FFaniMation ani = list [index];
			dt = ani.Advance (dt);
			if (ani.state == "stopped") {
				state = "stopped";
				return 0f;
			}
			if (ani.state == "running")
				return -1f;
			index++;
			if (index < list.Length)
				list [index].Reset ();
		}
		return dt;
	}
}
