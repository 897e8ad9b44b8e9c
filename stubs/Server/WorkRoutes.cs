// Part of the stand-in for the platform's services: agents, jobs, schedules and storage.
using RenlaTo.Platform.SDK.Model.Server.Agents;
using RenlaTo.Platform.SDK.Model.Server.Jobs;
using RenlaTo.Platform.SDK.Model.Server.Schedules;
using RenlaTo.Platform.SDK.Model.Server.Storage;

namespace RenlaTo.Platform.StandIn;

public static class WorkRoutes
{
    public static void Map(RouteGroupBuilder api, State state)
    {
        MapAgents(api, state);
        MapJobs(api, state);
        MapSchedules(api, state);
        MapStorage(api, state);
    }

    private static void MapAgents(RouteGroupBuilder api, State state)
    {
        api.MapPatch("/Agents/{agentID:guid}/Connect", async (Guid agentID, HttpRequest request) =>
        {
            var agent = state.Agents.FirstOrDefault(a => a.Id == agentID);
            if (agent == null)
                return Http.NotFound($"The agent {agentID}");
            var connect = await Http.Body<ConnectAgentViewModel>(request);
            if (!Http.Same(connect?.MachineName, agent.MachineName))
                return Http.Invalid($"The agent {agent.Name} does not run on the machine {connect?.MachineName}.");
            agent.IsConnected = true;
            agent.MacAddresses = connect.MacAddresses ?? agent.MacAddresses;
            return Http.Json(new ConnectedViewModel { AgentId = agent.Id.ToString(), AgentName = agent.Name, AgentSetting = agent.AgentSetting });
        });

        api.MapPatch("/Agents/{agentID:guid}/Disconnect", (Guid agentID, HttpRequest request) =>
        {
            var agent = state.Agents.FirstOrDefault(a => a.Id == agentID);
            if (agent == null)
                return Http.NotFound($"The agent {agentID}");
            if (!Http.Same(request.Query["MachineName"], agent.MachineName))
                return Http.Invalid($"The agent {agent.Name} does not run on the machine {request.Query["MachineName"]}.");
            agent.IsConnected = false;
            return Results.Ok();
        });

        api.MapPost("/Agents/{agentId:guid}/AddHeartbeat", async (Guid agentId, HttpRequest request) =>
        {
            var agent = state.Agents.FirstOrDefault(a => a.Id == agentId);
            if (agent == null)
                return Http.NotFound($"The agent {agentId}");
            var heartbeat = await Http.Body<HeartbeatViewModel>(request) ?? new HeartbeatViewModel();
            agent.LastReportedOn = heartbeat.LastReportedOn ?? DateTime.UtcNow;
            agent.LastReportedStatus = heartbeat.LastReportedStatus;
            agent.IsHealthy = heartbeat.IsHealthy;
            var performed = new HeartbeatPerformedViewModel
            {
                AgentId = agentId,
                HeartbeatLastReportedOn = agent.LastReportedOn,
                HeartbeatLastReportedStatus = agent.LastReportedStatus,
                HeartbeatIsHealthy = agent.IsHealthy
            };
            if (heartbeat.GetNextJob == true)
            {
                var job = state.Jobs.Where(j => j.AgentId == agentId && j.JobStatus == JobStatusType.New)
                    .OrderBy(j => j.CreatedOn).FirstOrDefault();
                if (job != null)
                    job.JobStatus = JobStatusType.Assigned;
                performed.NextJob = new NextJobViewModel
                {
                    IsJobAvailable = job != null,
                    AssignedJob = job,
                    JobParameters = job == null ? null : state.JobParameters.Where(p => p.JobId == job.Id).ToList()
                };
            }
            return Http.Json(performed);
        });

        api.MapPost("/Agents/Resolve", async (HttpRequest request) =>
        {
            var resolve = await Http.Body<ResolveAgentViewModel>(request);
            var agent = state.Agents.FirstOrDefault(a => Http.Same(a.MachineName, resolve?.HostMachineName));
            return agent == null
                ? Http.NotFound($"The agent of the machine {resolve?.HostMachineName}")
                : Http.Json(new ResolvedAgentResponseViewModel { AgentId = agent.Id, AgentName = agent.Name });
        });

        api.MapGet("/Agents/{id:guid}", (Guid id) =>
        {
            var agent = state.Agents.FirstOrDefault(a => a.Id == id);
            return agent == null ? Http.NotFound($"The agent {id}") : Http.Json(Http.Convert<AgentViewModel>(agent));
        });
    }

    private static void MapJobs(RouteGroupBuilder api, State state)
    {
        api.MapPost("/Jobs", async (HttpRequest request) =>
        {
            var create = await Http.Body<CreateJobViewModel>(request);
            var reasons = JobReasons(state, create);
            if (reasons.Length > 0)
                return Http.Invalid(reasons);
            var job = new Job { CreatedOn = DateTime.UtcNow, CreatedBy = state.UserName(request) };
            SetJob(state, job, create);
            state.Jobs.Add(job);
            return Http.Json(job);
        });

        api.MapGet("/Jobs/{id:guid}", (Guid id) =>
            Http.Found(state.Jobs.FirstOrDefault(j => j.Id == id), $"The job {id}"));

        api.MapGet("/Jobs/view/{id:guid}", (Guid id) =>
        {
            var job = state.Jobs.FirstOrDefault(j => j.Id == id);
            if (job == null)
                return Http.NotFound($"The job {id}");
            return Http.Json(new JobViewModel
            {
                Id = job.Id,
                AgentId = job.AgentId,
                AgentName = state.Agents.FirstOrDefault(a => a.Id == job.AgentId)?.Name,
                AutomationId = job.AutomationId,
                AutomationName = state.Automations.FirstOrDefault(a => a.Id == job.AutomationId)?.Name,
                JobStatus = job.JobStatus,
                JobParameters = state.JobParameters.Where(p => p.JobId == job.Id).ToList()
            });
        });

        api.MapPut("/Jobs/{id:guid}", async (Guid id, HttpRequest request) =>
        {
            var job = state.Jobs.FirstOrDefault(j => j.Id == id);
            if (job == null)
                return Http.NotFound($"The job {id}");
            var update = await Http.Body<CreateJobViewModel>(request);
            var reasons = JobReasons(state, update);
            if (reasons.Length > 0)
                return Http.Invalid(reasons);
            SetJob(state, job, update);
            job.UpdatedOn = DateTime.UtcNow;
            job.UpdatedBy = state.UserName(request);
            return Http.Json(job);
        });

        api.MapPatch("/Jobs/{id:guid}", async (Guid id, HttpRequest request) =>
            await Http.Patch(state.Jobs.FirstOrDefault(j => j.Id == id), request, $"The job {id}"));

        api.MapPut("/Jobs/{id:guid}/Status/{status}", async (Guid id, string status, HttpRequest request) =>
        {
            var job = state.Jobs.FirstOrDefault(j => j.Id == id);
            if (job == null)
                return Http.NotFound($"The job {id}");
            if (!Enum.TryParse<JobStatusType>(status, true, out var jobStatus))
                return Http.Invalid($"{status} is not a job status.");
            if (!Http.Same(job.AgentId?.ToString(), request.Query["agentId"]))
                return Http.Invalid($"The job {id} does not run on the agent {request.Query["agentId"]}.");
            var report = await Http.Body<JobsStatusReportViewModel>(request) ?? new JobsStatusReportViewModel();
            job.JobStatus = jobStatus;
            job.Message = report.Message;
            job.ErrorReason = report.ErrorReason;
            job.ErrorCode = report.ErrorCode;
            job.SerializedErrorString = report.SerializedErrorString;
            if (jobStatus == JobStatusType.InProgress)
                job.StartTime ??= DateTime.UtcNow;
            if (jobStatus is JobStatusType.Completed or JobStatusType.Failed or JobStatusType.Abandoned)
            {
                job.EndTime = DateTime.UtcNow;
                job.IsSuccessful = jobStatus == JobStatusType.Completed;
            }
            return Http.Json(job);
        });

        api.MapPut("/Jobs/{id:guid}/BusinessEntity", async (Guid id, HttpRequest request) =>
        {
            var job = state.Jobs.FirstOrDefault(j => j.Id == id);
            if (job == null)
                return Http.NotFound($"The job {id}");
            var entity = await Http.Body<JobBusinessEntityViewModel>(request) ?? new JobBusinessEntityViewModel();
            job.BusinessEntity = entity.BusinessEntity;
            job.BusinessActivity = entity.BusinessActivity;
            job.BusinessEntityIdentifier = entity.BusinessEntityIdentifier;
            job.WorkItemId = entity.WorkItemId;
            return Http.Json(job);
        });

        api.MapPost("/Jobs/{jobId:guid}/AddCheckpoint", async (Guid jobId, HttpRequest request) =>
        {
            if (state.Jobs.All(j => j.Id != jobId))
                return Http.NotFound($"The job {jobId}");
            var checkpoint = await Http.Body<JobCheckpoint>(request);
            var reasons = Http.Validate(checkpoint);
            if (reasons.Length > 0)
                return Http.Invalid(reasons);
            checkpoint.Id = Guid.NewGuid();
            checkpoint.JobId = jobId;
            checkpoint.CreatedOn = DateTime.UtcNow;
            state.JobCheckpoints.Add(checkpoint);
            return Http.Json(checkpoint);
        });

        api.MapGet("/Jobs/{jobId:guid}/JobCheckpoints", (Guid jobId, HttpRequest request) =>
            Http.Page(state.JobCheckpoints.Where(c => c.JobId == jobId), request));

        api.MapGet("/Jobs/JobCheckpointLogs/{id:guid}", (Guid id) =>
            Http.Found(state.JobCheckpoints.FirstOrDefault(c => c.Id == id), $"The checkpoint {id}"));
    }

    private static string[] JobReasons(State state, CreateJobViewModel job)
    {
        if (job == null)
            return new[] { "A body is required." };
        var reasons = new List<string>();
        if (state.Agents.All(a => a.Id != job.AgentId))
            reasons.Add($"There is no agent {job.AgentId}.");
        if (job.AutomationId == null)
            reasons.Add("A job needs an automation.");
        return reasons.ToArray();
    }

    private static void SetJob(State state, Job job, CreateJobViewModel values)
    {
        job.AgentId = values.AgentId;
        job.AutomationId = values.AutomationId;
        job.JobStatus = values.JobStatus ?? job.JobStatus ?? JobStatusType.New;
        state.JobParameters.RemoveAll(p => p.JobId == job.Id);
        foreach (var parameter in values.JobParameters ?? new List<JobParameter>())
        {
            parameter.Id = Guid.NewGuid();
            parameter.JobId = job.Id;
            state.JobParameters.Add(parameter);
        }
    }

    private static void MapSchedules(RouteGroupBuilder api, State state)
    {
        api.MapGet("/Schedules", (HttpRequest request) => Http.Page(state.Schedules.Select(Http.Convert<AllSchedulesViewModel>), request));

        api.MapGet("/Schedules/GetScheduleViewByName/{scheduleName}", (string scheduleName) =>
            Http.Found(state.Schedules.FirstOrDefault(s => Http.Same(s.Name, scheduleName)), $"The schedule {scheduleName}"));

        api.MapPost("/Schedules/{id:guid}/RunNow", async (Guid id, HttpRequest request) =>
        {
            var schedule = state.Schedules.FirstOrDefault(s => s.Id == id);
            if (schedule == null)
                return Http.NotFound($"The schedule {id}");
            var runNow = await Http.Body<RunNowViewModel>(request) ?? new RunNowViewModel();
            var job = new Job { ScheduleId = id, WorkItemId = runNow.WorkItemId, CreatedOn = DateTime.UtcNow, CreatedBy = state.UserName(request) };
            SetJob(state, job, new CreateJobViewModel
            {
                AgentId = schedule.AgentId,
                AutomationId = schedule.AutomationId,
                JobParameters = Http.Convert<List<JobParameter>>(runNow.JobParameters ?? new List<ParametersViewModel>())
            });
            state.Jobs.Add(job);
            return Http.Json(new List<Guid?> { job.Id });
        });
    }

    private static void MapStorage(RouteGroupBuilder api, State state)
    {
        api.MapGet("/Storage/Drives/GetDefaultDrive", () => Http.Json(state.Drives.First(d => d.IsDefault == true)));

        api.MapGet("/Storage/Drives/DriveDetailsByName/{driveName}", (string driveName) =>
            Http.Found(state.Drives.FirstOrDefault(d => Http.Same(d.Name, driveName)), $"The drive {driveName}"));

        api.MapPost("/Storage/Drives/{driveId:guid}/Files", async (Guid driveId, HttpRequest request) =>
        {
            if (state.Drives.All(d => d.Id != driveId))
                return Http.NotFound($"The drive {driveId}");
            var form = await Http.Form(request);
            var folder = Folder(state, driveId, Normalize(form["StoragePath"]), state.UserName(request));
            var files = new List<FileFolderViewModel>();
            foreach (var upload in form.Files)
            {
                var stored = state.Store(upload);
                var path = Normalize(folder?.FullStoragePath + "/" + stored.Name);
                state.StorageItems.RemoveAll(i => i.StorageDriveId == driveId && Http.Same(i.FullStoragePath, path));
                var file = new FileFolderViewModel
                {
                    Id = stored.Id,
                    Name = stored.Name,
                    Size = stored.Bytes.Length,
                    ContentType = upload.ContentType,
                    StoragePath = folder?.FullStoragePath ?? "",
                    FullStoragePath = path,
                    IsFile = true,
                    HasChild = false,
                    ParentId = folder?.Id ?? driveId,
                    StorageDriveId = driveId,
                    CreatedBy = state.UserName(request),
                    CreatedOn = DateTime.UtcNow
                };
                state.StorageItems.Add(file);
                files.Add(file);
            }
            return Http.Json(files);
        });

        api.MapGet("/Storage/Drives/Details/{driveName}", (string driveName, HttpRequest request) =>
        {
            var drive = state.Drives.FirstOrDefault(d => Http.Same(d.Name, driveName));
            var path = Normalize(request.Query["path"]);
            return Http.One(state.StorageItems.FirstOrDefault(i => i.StorageDriveId == drive?.Id && Http.Same(i.FullStoragePath, path)),
                $"The file or folder {path} of the drive {driveName}");
        });

        api.MapGet("/Storage/Drives/{driveId:guid}/Files/{id:guid}", (Guid driveId, Guid id) =>
            Http.One(state.StorageItems.FirstOrDefault(i => i.Id == id && i.StorageDriveId == driveId), $"The file or folder {id}"));

        api.MapGet("/Storage/Drives/{driveId:guid}/Files/{id:guid}/Download", (Guid driveId, Guid id) =>
        {
            var file = state.StorageItems.FirstOrDefault(i => i.Id == id && i.StorageDriveId == driveId && i.IsFile == true);
            return file == null ? Http.NotFound($"The file {id}") : Http.File(state.Files[id]);
        });
    }

    private static string Normalize(string path) => (path ?? "").Replace('\\', '/').Trim('/');

    /// <summary>
    /// The folder at this path of the drive, made with its parents where missing; null for the
    /// drive's root.
    /// </summary>
    private static FileFolderViewModel Folder(State state, Guid driveId, string path, string userName)
    {
        FileFolderViewModel folder = null;
        foreach (var name in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
        {
            var parentPath = folder?.FullStoragePath;
            var fullPath = Normalize(parentPath + "/" + name);
            var existing = state.StorageItems.FirstOrDefault(i => i.StorageDriveId == driveId && i.IsFile == false && Http.Same(i.FullStoragePath, fullPath));
            if (existing == null)
            {
                existing = new FileFolderViewModel
                {
                    Id = Guid.NewGuid(),
                    Name = name,
                    StoragePath = parentPath ?? "",
                    FullStoragePath = fullPath,
                    IsFile = false,
                    ParentId = folder?.Id ?? driveId,
                    StorageDriveId = driveId,
                    CreatedBy = userName,
                    CreatedOn = DateTime.UtcNow
                };
                state.StorageItems.Add(existing);
            }
            existing.HasChild = true;
            folder = existing;
        }
        return folder;
    }
}
