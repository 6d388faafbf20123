/*
 * Runs actions at set times on at most three background threads. The static entry points turn a
 * time, a delay or a millisecond interval into a GOM holding UTC ticks. They hand it to the one
 * shared scheduler, which places it on a TimerThread and returns it wrapped in a COM. Each worker
 * waits for a signal or for the nearest due time, runs the due actions, computes their next time,
 * and drops expired or failing items. The static Y, D and H pause, wake and stop all workers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace  A
{
  // YOM - тип таймера

  internal sealed class YOM
  {//********************************
   private int  Index= 0;  // индекс, ищется свободный элемент
   
   private TimerThread[]Workers=new TimerThread[3];

   private static YOM Shared=new YOM();

   /// <summary>
   /// Runs C at most once: 3,000,000,000 ticks is five minutes, while StopAt is one minute after
   /// the start, so the item has expired before a second run could come. A time already past
   /// returns null.
   /// </summary>
   internal static COM Y(System.DateTime TAttempt,                 System.Action C)  
           {  if(C==null)return null;

              var TickAttempt = TAttempt.ToUniversalTime();
              if (TickAttempt < System.DateTime.UtcNow) return null;
              YOM    F=Shared;
              GOM Timer = Shared.Schedule(new GOM{Action   = C                ,
                                 Interval = 3000000000L           ,
                                 StartTick= TickAttempt.Ticks     ,
                                 NextTick = TickAttempt.Ticks     ,
                                 StartAt  = TickAttempt           ,
                                 StopAt   = TAttempt.AddMinutes(1).ToUniversalTime() }); return new COM(F,Timer);
            }

  /// <summary>
  /// Same single-run pattern, with the delay counted from local now; H converts both bounds to UTC.
  /// </summary>
  internal static COM Y(System.TimeSpan TAttempt, System.Action C)   {var T=System.DateTime.Now.Add(TAttempt);return H(5*60*1000,T,T.AddMinutes(1),C);}
  internal static COM Y(         int TAttempt, System.Action C)   {var T=System.DateTime.Now.AddMilliseconds(TAttempt);return H(5*60*1000,T,T.AddMinutes(1),C); }

   internal static COM Y(int TInterval,System.TimeSpan TPeriod,  System.Action C)
                   {return                      H(   TInterval,
                                                     System.DateTime.UtcNow                   ,
                                                     System.DateTime.UtcNow.Add(TPeriod),                         C);}

   internal static           COM Y(int TInterval, DateTime TStartAt, TimeSpan TPeriod, Action C)
        {
         return  YOM.H(TInterval, TStartAt, TStartAt.Add(TPeriod), C);
        }

                internal static           COM D(Int32  TInterval, System.Action C)
                                          {return H(TInterval,                   
                                            System.DateTime.UtcNow,
                                            System.DateTime.UtcNow.AddDays(1),
                                            C);}

                /// <summary>
                /// TInterval is in milliseconds and becomes ticks at 10,000 per millisecond, so
                /// 1000 ms is 10,000,000 ticks. Both bounds go to UTC because the worker compares
                /// them with DateTime.UtcNow ticks.
                /// </summary>
                internal static           COM H(int TInterval, System.DateTime TStartAt, System.DateTime TStopAt, System.Action C)
                         {if(C==null)return null;
                            var          Start = TStartAt.ToUniversalTime();
                            YOM        B= Shared; return new COM(B,B.Schedule(
                                          new GOM {Action    = C                   ,
                                                   Interval  = TInterval*10000L   ,
                                                   StartTick = Start .Ticks       ,
                                                   NextTick  = Start .Ticks       ,
                                                   StartAt   = Start              ,
                                                   StopAt    = TStopAt.ToUniversalTime()}));
     }//$*******************************
   
   /// <summary>
   /// An item that a worker already holds only wakes that worker, which rescans and reads the
   /// item's current fields; any other item is scheduled as new.
   /// </summary>
   public       void         Y(GOM T) 
      {//********************
       foreach(var element in Workers)
               {if(element!=null)
                  {if(element.Contains(T)){element.Wake();return;}}
               };var TV=Schedule(T);return;
     }//$*******************************************


   /// <summary>
   /// Traced from the start: the first three items each create a worker in slots 0, 1 and 2, and
   /// Index follows them. From the fourth item on, no slot is empty, so the loop comes back to
   /// Index, which is 2, and each item goes to that worker.
   /// </summary>
   private      GOM        Schedule(GOM T)
    {lock(Workers){//********
       int i=Index;do
        { //1st case  - so simply. if element not content object - create element and go out
      //******
        if (Workers[i]==null) 
          {
                          Workers[i]=new TimerThread{Name=String.Format(OYF.C(122247),i)}; Index=i;
                          break;
          }//$if--------
      //******
        //2nd        case - slot is busy, try the next one
      //+++++++++++++++++++++++++++++
        i=(i+1)%Workers.Length;
      //+++++++++
      } while (i!=Index) ; Workers[Index].Add(T); return T;}
    }//$*******************************************

   //-------------------
      internal static void  Y()
    {
                                           ZWI.NU(OYF.C(122272),new object[0]{} );
                                           // All with an always-true predicate only serves to
                                           // visit every existing worker.
                                           Shared.Workers.Where(T=>T!=null).All(T=>{ T.Pause()    ;return true;});
    }//$------
      
      internal static void  D()
    {                                      ZWI.NU(OYF.C(122309),new object[0]{});
                                           Shared.Workers.Where(T=>T!=null).All(T=>{ T.Wake()     ;return true;});
    }//$------

      internal static void  H()
    {                                      ZWI.NU(OYF.C(122344),new object[0]{});
                                           Shared.Workers.Where(T=>T!=null).All(T=>{ T.Stop()     ;return true;});
    }//$

   private sealed class TimerThread
   {//********************************
     private Thread Worker;
     private List<GOM> Items = new List<GOM>();
     // 0 - стоп, 1 - пересчёт, 2 - пауза
     private AutoResetEvent[] Signals = {new AutoResetEvent(false), new AutoResetEvent(false), new AutoResetEvent(false)};

     public string Name { get; set; }

     public void Pause() { Signals[2].Set(); }
     public void Wake()  { Signals[1].Set(); }
     /// <summary>
     /// Waits up to 2 seconds for the worker thread to end; if it has not, the thread is aborted.
     /// </summary>
     public void Stop()
     {  Signals[0].Set();
        if(Worker != null && !Worker.Join(2000))
          { Worker.Abort(); }
        // Clearing Worker and resetting signal 0 let a later Add start a fresh thread that does
        // not stop at once.
        Worker=null; Signals[0].Reset();
     }

     public void Add(GOM T)
     {  lock(this) { Items.Add(T); }
        if(Worker==null)
          { Worker=new Thread(Run){Name=Name, IsBackground=true};
            Worker.Start();
          }
        // Wake makes Run rescan, so the new item counts toward the nearest due time; an item added
        // during a scan is picked up this way on the next pass.
        Wake();
     }

     public bool Contains(GOM T)
     {  lock(this) { return Items.Contains(T); }
     }

     private void Run()
     {//********
       int  Signal      = -1;
       long Wait        = 0L;   // тики до ближайшего срабатывания, -1 - ждать сигнала
       long LastFailure = 0L;
       int  Failures    = 0;
       GOM  Item        = null;
       var  Expired     = new List<GOM>();
       try
       {
        while(true)
        try
        {
         while(true)
         {
          // Below zero, the loop waits for a signal only. Above 100,000 ticks (10 ms), it waits
          // that many milliseconds plus one, so 25,000,000 ticks gives 2,501 ms. Shorter values
          // skip waiting, and a timeout or signal 1 both lead to a scan.
          if(Wait < 0L)            Signal = WaitHandle.WaitAny(Signals);
          else if(Wait > 100000L)  Signal = WaitHandle.WaitAny(Signals, 1 + (int)Math.Min(Wait / 10000L, int.MaxValue - 1L));
          else                     Signal = -1;

          if(Signal == 0) return;
          if(Signal == 2) { Wait = -1L; continue; }

          long Now      = DateTime.UtcNow.Ticks;
          long Nearest  = long.MaxValue;
          long Previous = Nearest;
          int  Count;
          lock(this) { Count = Items.Count; }
          Expired.Clear();
          for(int r = 0; r < Count; r++)
          {
           lock(this) { Item = Items[r]; }
           // Previous holds Nearest from before this item, so an item that expires or throws is
           // taken back out of the nearest-time result.
           Previous = Nearest;
           if(Nearest > Item.NextTick) Nearest = Item.NextTick;
           if(Item.NextTick <= Now && Item.StartTick <= Now)
           {
            if(Item.StopAt.Ticks <= Now)
              { Expired.Add(Item); Nearest = Previous; }
            else
            {
             try
             {
              Item.Action.Invoke();
              // The next run is the first StartTick-aligned multiple of Interval past Now, so
              // missed runs are skipped: StartTick 0, Interval 10, Now 23 gives 30, and Now 30
              // gives 40.
              Item.NextTick = Now + Item.Interval - (Now - Item.StartTick) % Item.Interval;
              if(Nearest > Item.NextTick) Nearest = Item.NextTick;
             }
             catch(Exception fault)
             {
              ZWI.C(OYF.C(568176), new object[]{ fault.ToString() });
              // An action that throws is logged and removed, so it never runs again.
              Expired.Add(Item);
              Nearest = Previous;
             }
            }
           }
          }
          lock(this)
          {
           Expired.ForEach(Remove);
           if(Items.Count > 0)
           {
            Wait = Nearest - Now;
            // Under 10,000 ticks the thread sleeps a millisecond, and a negative value is clamped
            // to 0, so the next pass scans without waiting. With no items left, a Wait of -1 waits
            // for a signal.
            if(Wait < 10000L) Thread.Sleep(1);
            if(Wait < 0L)     Wait = 0L;
           }
           else Wait = -1L;
          }
         }
        }
        catch(ThreadAbortException) { return; }
        catch(Exception error)
        {
         Failures++;
         ZWI.H(error);
         // TickCount is in milliseconds. A failure more than 15 seconds after the last one resets
         // the count; once more than five failures follow each other within 15 seconds each, the
         // thread logs and ends. Otherwise the outer loop resumes with Wait and Items kept.
         if(Environment.TickCount - LastFailure < 15000L)
           { if(Failures > 5) { ZWI.C(OYF.C(568233), new object[0]); return; } }
         else Failures = 0;
         LastFailure = Environment.TickCount;
        }
       }
       catch(Exception error) { ZWI.H(error); }
     }//$*******

     private void Remove(GOM T) { Items.Remove(T); }
   }//$********************************

   internal sealed class GOM
   {//********************************
     private static int Counter = -1;
     /// <summary>
     /// Each new GOM takes the next value of a static counter, starting from 0, as its number C.
     /// </summary>
     internal int C = Counter = Counter + 1;

     public long            NextTick  { get; set; }
     public long            StartTick { get; set; }
     public long            Interval  { get; set; }
     public System.DateTime StartAt   { get; set; }
     public System.DateTime StopAt    { get; set; }
     public System.Action   Action    { get; set; }
   }//$********************************
  }//$********************************************************
}//$$$$
