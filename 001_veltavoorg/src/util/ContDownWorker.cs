/*
 * A Worker that moves Position step by step between Min and Max, raising OnWork with each new
 * position and pausing Speed milliseconds between steps.
 */
using System;
using System.Threading;

namespace _veltavo.org.util 
{
	public class ContDownWorker  : Worker
	{
		private int max = 100;
		private int min;
		private int increment = 1;
		private int position;
		private Direction direction = Direction.UP;
		private int timeInterval = 100;
		private event DoCounter onWork;
		
		public event DoCounter OnWork
		{
			add	{onWork += value;}
			remove{ onWork -= value;}
		}


		public ContDownWorker() : base("ContDownWorker")
		{
		}

		public ContDownWorker(String processName) : base(processName)
		{
		}

		public int Max
		{
			get {return max;}
			set	{max = value;}
		}
		public int Min
		{
			get {return min;}
			set	{min = value;}
		}
		public int Increment
		{
			get {return increment;}
			set	{increment = value;}
		}
		public Direction Direction
		{
			get {return direction;}
			set	{direction = value; newWork();}
		}
		public int Position
		{
			get {return position;}
			set	{position = value;}
		}
		public int Speed
		{
			get {return timeInterval;}
			set	{timeInterval = value;}
		}
		public bool IsOnMaxPosition
		{
			get {return position >= max;}
		}

		protected override void processItem()
		{
			// Each pass adds the integer value of Direction times Increment. A step past a bound
			// clamps Position to that bound and stops without raising an event: from 90, with a
			// step of +30 and Max 100, Position becomes 100 and the loop ends. A Position already
			// outside the range skips the loop, and a zero step keeps firing at the same position.
			while(position >= min && position <= max)
			{
				try
				{
					int dir = (int)direction;
					position += dir*increment;

					if(position>max)
					{
						position = max;
						break;
					}
					if(position<min)
					{
						position = min;
						break;
					}
					if(onWork!=null)
						onWork(position);

					SleepUninterrupted(timeInterval);
				}
				catch(System.Threading.ThreadInterruptedException)
				{
				}
			}
		}
	}
}
