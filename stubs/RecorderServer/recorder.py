#!/usr/bin/env python3
# Stands in for a recording server's command service (recordercommandservice.asmx, a host server)
# on 127.0.0.1:<port>: answers the one SOAP operation the plug-ins call, JPEGGetLive, with a live
# image of the camera drawn by ImageMagick (`convert`) at the requested maximum size, naming the
# camera (from the site file when given) and the time. Point a site's recording server at it with
# a copy of Site.xml whose recorder has host="127.0.0.1" port="<port>" (VIDEOOS_SITE_XML).
#   python3 recorder.py <port> [site.xml]
# It also stands in for the recording server's status service (recorderstatusservice2.asmx):
# StartStatusSession, SubscribeEventStatus, SubscribeDeviceStatus, GetStatus, GetCurrentDeviceStatus
# and StopStatusSession, answered from the site file (read again on every call, so editing it changes
# the status): a camera's attributes started, recording, error, licensed, motion, live, ptz and an
# input's or output's state="Activated|Deactivated" (defaults: started and licensed, all else off).
# GetStatus reports a session's subscribed devices once, then those whose status changed, with the
# built-in events (ids of the host stand-in) such a change raises; it waits up to the given timeout.
import base64
import datetime
import os
import threading
import time
import uuid
import re
import subprocess
import sys
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

NS = "http://videoos.net/2/XProtectCSRecorderCommand"
NAMES = {}
if len(sys.argv) > 2:
    for item in ET.parse(sys.argv[2]).iter("item"):
        NAMES[item.get("id", "").lower()] = item.get("name", "")


def value(body, name):
    m = re.search(r"<(?:\w+:)?%s>([^<]*)</(?:\w+:)?%s>" % (name, name), body)
    return m.group(1) if m else ""


class Recorder(BaseHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0))).decode("utf-8")
        if "recorderstatusservice" in self.path.lower():
            self.status_service(body)
            return
        if "JPEGGetLive" not in self.headers.get("SOAPAction", "") + body:
            self.send_error(500, "only JPEGGetLive is served")
            return
        device = value(body, "deviceId").lower()
        width, height = max(int(value(body, "maxWidth") or 0), 16), max(int(value(body, "maxHeight") or 0), 16)
        now = datetime.datetime.utcnow()
        label = "%s\n%s" % (NAMES.get(device, device), now.strftime("%H:%M:%S"))
        jpeg = subprocess.run(["convert", "-size", "%dx%d" % (width, height), "xc:#303030", "-fill", "white",
                               "-gravity", "center", "-pointsize", str(max(height // 10, 8)), "-annotate", "0", label,
                               "jpeg:-"], check=True, capture_output=True).stdout
        print("JPEGGetLive %s %dx%d -> %d bytes" % (device, width, height, len(jpeg)), flush=True)
        reply = ('<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap="http://schemas.xmlsoap.org/soap/envelope/">'
                 '<soap:Body><JPEGGetLiveResponse xmlns="%s"><JPEGGetLiveResult><Time>%s</Time><Data>%s</Data>'
                 '</JPEGGetLiveResult></JPEGGetLiveResponse></soap:Body></soap:Envelope>'
                 % (NS, now.strftime("%Y-%m-%dT%H:%M:%S.%fZ"), base64.b64encode(jpeg).decode())).encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(reply)))
        self.end_headers()
        self.wfile.write(reply)

    def status_service(self, body):
        try:
            op = ET.fromstring(body).find("{%s}Body" % SOAP)[0]
            name = op.tag.split("}")[-1]
            result = STATUS_OPERATIONS[name](op)
            print("%s -> %s" % (name, "ok" if result is None else "%d bytes" % len(result)), flush=True)
            code, reply = 200, "<%sResponse xmlns=\"%s\">%s</%sResponse>" % (name, STATUS_NS, result or "", name)
        except Exception as e:
            print("status service fault: %r" % e, flush=True)
            code, reply = 500, "<soap:Fault><faultcode>soap:Server</faultcode><faultstring>%s</faultstring></soap:Fault>" % e
        reply = ('<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap="%s"><soap:Body>%s</soap:Body></soap:Envelope>'
                 % (SOAP, reply)).encode("utf-8")
        self.send_response(code)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(reply)))
        self.end_headers()
        self.wfile.write(reply)


SOAP = "http://schemas.xmlsoap.org/soap/envelope/"
STATUS_NS = "http://videoos.net/2/XProtectCSRecorderStatus2"
HERE = os.path.dirname(os.path.abspath(__file__))
SITE = sys.argv[2] if len(sys.argv) > 2 else os.path.join(HERE, "..", "VideoOS.Platform", "Site.xml")
with open(os.path.join(HERE, "..", "VideoOS.Platform", "VideoOS.Common.Integration.Definition", "BuiltInEventTypes.cs")) as f:
    EVENT_IDS = {k: v.lower() for k, v in re.findall(r'(\w+) = new Guid\("([^"]+)"\)', f.read())}
SESSIONS = {}
LOCK = threading.Lock()
SEQUENCE = [0]
# A change of these attributes raises (event of true, event of false[, event of any change]).
CHANGE_EVENTS = {"motion": ("MotionStarted", "MotionStopped"), "live": ("LiveClientFeedRequested", "LiveClientFeedTerminated"),
                 "ptz": ("PTZManualSessionStarted", "PTZManualSessionStopped"),
                 "InputEvent": ("InputActivated", "InputDeactivated", "InputChanged"),
                 "Output": ("OutputActivated", "OutputDeactivated", "OutputChanged")}
DEVICE_TYPES = {"Camera": "CameraDeviceStatus", "InputEvent": "InputDeviceStatus", "Output": "OutputDeviceStatus",
                "Speaker": "SpeakerDeviceStatus", "Microphone": "MicrophoneDeviceStatus"}


def flag(item, name, default=False):
    return item.get(name, str(default)).lower() == "true"


def site_status():
    """Every device of the site file: id -> (kind, status values)."""
    for attempt in range(20):
        try:
            site = ET.parse(SITE)
            break
        except (ET.ParseError, OSError):  # being written: read it again
            time.sleep(0.05)
    devices = {}
    for item in site.iter("item"):
        kind = item.get("kind")
        if kind not in DEVICE_TYPES:
            continue
        status = {"started": flag(item, "started", True), "error": flag(item, "error"), "licensed": flag(item, "licensed", True)}
        if kind == "Camera":
            for name in ("recording", "motion", "live", "ptz"):
                status[name] = flag(item, name)
        if kind in ("InputEvent", "Output"):
            status["state"] = item.get("state", "Deactivated")
        devices[item.get("id").lower()] = (kind, status)
    return devices


def guids(op, name):
    param = op.find("{%s}%s" % (STATUS_NS, name))
    return [] if param is None else [e.text.strip().lower() for e in param.iter() if e is not param and e.text and e.text.strip()]


def session(op):
    sid = op.findtext("{%s}statusSessionId" % STATUS_NS, "").strip().lower()
    if sid not in SESSIONS:
        raise KeyError("unknown status session %s" % sid)
    return SESSIONS[sid]


def stamp():
    SEQUENCE[0] += 1
    now = datetime.datetime.utcnow().strftime("%Y-%m-%dT%H:%M:%S.%fZ")
    return "<Time>%s</Time><SequenceNo>%d</SequenceNo>" % (now, SEQUENCE[0])


def device_xml(device, kind, status, change):
    b = lambda v: "true" if v else "false"
    xml = "<DeviceId>%s</DeviceId><IsChange>%s</IsChange><Started>%s</Started><Enabled>true</Enabled><Error>%s</Error><Licensed>%s</Licensed>" % (
        device, b(change), b(status["started"]), b(status["error"]), b(status["licensed"]))
    if kind == "Camera":
        xml += "<Recording>%s</Recording><Motion>%s</Motion><ErrorNoConnection>false</ErrorNoConnection><ErrorNotLicensed>%s</ErrorNotLicensed>" % (
            b(status["recording"]), b(status["motion"]), b(not status["licensed"]))
    if "state" in status:
        xml += "<State>%s</State>" % status["state"]
    return "<%s>%s%s</%s>" % (DEVICE_TYPES[kind], stamp(), xml, DEVICE_TYPES[kind])


def status_xml(result, devices, events):
    """A Status with every array present (the callers walk them unchecked)."""
    xml = "<EventStatusArray>%s</EventStatusArray>" % "".join(
        "<EventStatus>%s<EventId>%s</EventId><SourceId>%s</SourceId></EventStatus>" % (stamp(), e, s) for e, s in events)
    for kind, tag in DEVICE_TYPES.items():
        xml += "<%sArray>%s</%sArray>" % (tag, "".join(device_xml(d, k, st, c) for d, k, st, c in devices if k == kind), tag)
    return "<%s>%s</%s>" % (result, xml, result)


def changes(s):
    """The subscribed devices whose status differs from what the session last reported, and their events."""
    devices, events = [], []
    for device, (kind, status) in site_status().items():
        if device not in s["devices"] or s["last"].get(device) == status:
            continue
        before = s["last"].get(device)
        devices.append((device, kind, status, before is not None))
        if before is not None:
            for name, ids in CHANGE_EVENTS.items():
                key = "state" if name == kind else name
                if key in status and status[key] != before[key]:
                    on = status[key] in (True, "Activated")
                    for event in (ids[0] if on else ids[1],) + ids[2:]:
                        if EVENT_IDS[event] in s["events"]:
                            events.append((EVENT_IDS[event], device))
        s["last"][device] = status
    return devices, events


def start_session(op):
    sid = str(uuid.uuid4())
    with LOCK:
        SESSIONS[sid] = {"events": set(), "devices": set(), "last": {}}
    return "<StartStatusSessionResult>%s</StartStatusSessionResult>" % sid


def subscribe(key, param):
    def run(op):
        with LOCK:
            session(op)[key].update(guids(op, param))
    return run


def get_status(op):
    timeout = min(int(op.findtext("{%s}millisecondsTimeout" % STATUS_NS, "0") or 0), 10000) / 1000.0
    end = time.time() + timeout
    while True:
        with LOCK:
            devices, events = changes(session(op))
        if devices or events or time.time() >= end:
            return status_xml("GetStatusResult", devices, events)
        time.sleep(0.1)


def current_status(op):
    wanted = set(guids(op, "deviceIds"))
    return status_xml("GetCurrentDeviceStatusResult", [(d, k, st, False) for d, (k, st) in site_status().items() if d in wanted], [])


def stop_session(op):
    with LOCK:
        session(op)
        del SESSIONS[op.findtext("{%s}statusSessionId" % STATUS_NS).strip().lower()]


STATUS_OPERATIONS = {"StartStatusSession": start_session, "SubscribeEventStatus": subscribe("events", "eventIds"),
                     "SubscribeDeviceStatus": subscribe("devices", "deviceIds"), "GetStatus": get_status,
                     "GetCurrentDeviceStatus": current_status, "StopStatusSession": stop_session}


ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Recorder).serve_forever()
