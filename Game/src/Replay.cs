using UnityEngine;

public class Replay {

	//the size of the replay...
	static int replaySize=secondsReply*framesPerSecond; // we need to save 6s of replay at 30 frames per second

	float[][] frames=new float[replaySize][];

	//there are 25 players and every player has 1 animatino state...
	int[][] animatinStates=new int[replaySize][];
	int count;

	const int framesPerSecond=30;
	const int secondsReply=6;

	/// <summary>
	/// Every slot is filled with the first frame so reading before the buffer is full still returns
	/// valid data. Frames hold 111 floats and states hold 25 ints; shorter input arrays make
	/// Array.Copy throw.
	/// </summary>
	public Replay(float[] initFrame,int[] initAnimState){
		for(int i=0;i<replaySize;i++){
			frames[i]=new float[111];
			animatinStates[i]=new int[25];
			System.Array.Copy(initFrame,frames[i],111);
			System.Array.Copy(initAnimState,animatinStates[i],25);
		}
	}

	/// <summary>
	/// Index 0 is the oldest stored frame, because count points at the next slot to be overwritten;
	/// num is expected to be in 0..179, since a negative num can give a negative index.
	/// </summary>
	public float[] getFrame(int num){
		num=(count+num)%replaySize;
		return frames[num];
	}
	public int[] getAnimState(int num){
		num=(count+num)%replaySize;
		return animatinStates[num];
	}
	public int size(){
		return replaySize;
	}

	public void setFrame(float[] frame,int[] animState){
		System.Array.Copy(frame,frames[count%replaySize],111);
		System.Array.Copy(animState,animatinStates[count%replaySize],25);
		// count wraps at 180, so the modulo applied on write is redundant but harmless.
		count=(count+1)%replaySize;
	}

}
