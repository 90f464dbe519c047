public enum ChangeType
{
	StartToEnd, //!< start state to end state
	StartToEndCycled, //!< start state to end state cycled
	PingPong, //!< start state to end state to start state
	PingPongCycled, //!< start state to end state to start state cycled
	EndToStart, //!< end state to start state
	EndToStartCycled, //!< end state to start state cycled
	None
};
