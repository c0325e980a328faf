/*
 * Declares the task config record, with a finish type, a required value, an award string and a
 * next_id field. TaskBases holds the config list under simple_task.
 */
using System;
using System.Collections.Generic;

//配置文档
[Serializable]
public class TaskBase
{
    public int id;
    public string name;
    public string des;
    // 参与之后的类型
    public TaskFinishType type;
    // 完成任务 需要的值
    public int value;
    public int difficulty;
    public string award;
    public int next_id;
    public bool initial_id;
    // 任务类型
    public TaskType taskType;
    // 任务路线
    public BranchType branchType;
}

// TaskBase
[Serializable]
public class TaskBases
{
    public List<TaskBase> simple_task;
}
