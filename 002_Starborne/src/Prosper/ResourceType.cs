namespace Prosper {
	public enum ResourceType {
		Metal = 0, Gas = 1, Crystal = 2,
		Labor = 3
	}

}
