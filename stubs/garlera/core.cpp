// Plain stand-in of the native Garlera engine (libgarlera155), which can't be had here.
// Errors and interrupts, attribute objects (params, phases, statistics, globals), optimizer
// lifecycle, log writer and callbacks.
#include "engine.h"

#include <cstring>
#include <ctime>
#include <sstream>

namespace hx {

namespace {
ExceptionHook exceptionHook = nullptr;
void* exceptionUserData = nullptr;
struct PendingInterrupt { std::string reason; void* exdata; int depth; };
thread_local std::vector<PendingInterrupt> interrupts;
}

thread_local int callDepth = 0;

void fail(int code, const std::string& msg) { throw Error{code, msg}; }

bool interruptPending()
{
    return !interrupts.empty() && interrupts.back().depth >= callDepth;
}

void finishCall(const char* function, const Error* error)
{
    if (error && exceptionHook)
        exceptionHook(error->code, error->msg.c_str(), "garlera-standin", function, 0, nullptr, exceptionUserData);
    // Each interrupt raised in a hook during this call is delivered once, oldest first, so the
    // managed side rethrows the last one.
    std::vector<PendingInterrupt> mine;
    for (size_t k = 0; k < interrupts.size();) {
        if (interrupts[k].depth >= callDepth) {
            mine.push_back(interrupts[k]);
            interrupts.erase(interrupts.begin() + k);
        } else {
            ++k;
        }
    }
    --callDepth;
    for (auto& p : mine)
        if (exceptionHook)
            exceptionHook(ERR_CALLBACK, p.reason.c_str(), "garlera-standin", function, 0, p.exdata, exceptionUserData);
}

int outString(const std::string& text, char* buffer, int size)
{
    if (buffer && size > 0) {
        size_t n = std::min(text.size(), (size_t) size);
        std::memcpy(buffer, text.data(), n);
        if (text.size() < (size_t) size) buffer[text.size()] = 0;
    }
    return (int) text.size();
}

std::string str(const char* text, const char* what)
{
    if (!text) fail(ERR_API, std::string(what) + " must not be null");
    return text;
}

std::string fmtDouble(double value)
{
    std::ostringstream out;
    out.precision(15);
    out << value;
    return out.str();
}

// ---------------------------------------------------------------- attributes

void Attrs::define(const std::string& name, int type, int64_t i, double d, bool readOnly)
{
    Attr a;
    a.type = type;
    a.i = i;
    a.d = type == A_DOUBLE ? d : (double) i;
    a.null = false;
    a.readOnly = readOnly;
    if (!values.count(name)) order.push_back(name);
    values[name] = a;
}

void Attrs::defineString(const std::string& name, const char* value, bool readOnly)
{
    Attr a;
    a.type = A_STRING;
    a.null = value == nullptr;
    a.s = value ? value : "";
    a.readOnly = readOnly;
    if (!values.count(name)) order.push_back(name);
    values[name] = a;
}

Attr& Attrs::get(const char* name)
{
    auto it = values.find(str(name, "attribute name"));
    if (it == values.end()) fail(ERR_API, std::string("Unknown attribute '") + name + "'");
    return it->second;
}

Attr& Attrs::set(const char* name)
{
    Attr& a = get(name);
    if (a.readOnly) fail(ERR_API, std::string("Attribute '") + name + "' is read-only");
    return a;
}

std::string Attrs::toString() const
{
    std::ostringstream out;
    out << "{";
    bool first = true;
    for (auto& name : order) {
        const Attr& a = values.at(name);
        out << (first ? "" : ", ") << name << " = ";
        first = false;
        if (a.type == A_STRING) out << (a.null ? "null" : "\"" + a.s + "\"");
        else if (a.type == A_DOUBLE) out << fmtDouble(a.d);
        else if (a.type == A_BOOL) out << (a.i ? "true" : "false");
        else out << a.i;
    }
    out << "}";
    return out.str();
}

static void setNumber(Attrs& attrs, const char* name, int64_t i, double d, bool isDouble)
{
    Attr& a = attrs.set(name);
    if (a.type == A_STRING) fail(ERR_API, std::string("Attribute '") + name + "' is a string");
    if (a.type == A_DOUBLE) a.d = isDouble ? d : (double) i;
    else a.i = isDouble ? (int64_t) d : i;
    if (a.type == A_BOOL) a.i = a.i != 0;
    if (a.type != A_DOUBLE) a.d = (double) a.i;
    a.null = false;
}

static Attr& number(Attrs& attrs, const char* name)
{
    Attr& a = attrs.get(name);
    if (a.type == A_STRING) fail(ERR_API, std::string("Attribute '") + name + "' is a string");
    return a;
}

// ---------------------------------------------------------------- optimizer

const int64_t NO_LIMIT = INT64_MAX;

Optimizer::Optimizer()
{
    solution.opt = this;
    resetParams();
    stats.define("runningTime", A_INT, 0, 0, true);
    stats.define("nbIterations", A_LONG, 0, 0, true);
}

void Optimizer::resetParams()
{
    params = Attrs();
    params.define("seed", A_INT, 0);
    params.define("nbThreads", A_INT, 1);
    params.define("nbDisplayedObjectives", A_INT, 1);
    params.define("nbDisplayedViolatedConstraints", A_INT, 1);
    params.define("warningLevel", A_INT, 1);
    params.define("timeLimit", A_INT, 0);
    params.define("iterationLimit", A_LONG, NO_LIMIT);
    params.define("gapLimit", A_DOUBLE, 0, 0.01);
    params.define("verbosity", A_INT, 1);
    params.define("timeBetweenDisplays", A_INT, 1);
    params.define("timeBetweenTicks", A_INT, 1);
    params.define("iterationBetweenTicks", A_LONG, 10000);
    params.defineString("logFile", nullptr);
}

Optimizer* optimizer(void* pointer)
{
    if (!pointer) fail(ERR_API, "Null optimizer");
    return static_cast<Optimizer*>(pointer);
}

} // namespace hx

using namespace hx;

static Attrs& attrsOf(void* pointer)
{
    if (!pointer) fail(ERR_API, "Null attributes object");
    return *static_cast<Attrs*>(pointer);
}

static Attrs& globals()
{
    static Attrs* g = [] {
        auto* a = new Attrs();
        a->define("majorVersion", A_INT, 15, 0, true);
        a->define("minorVersion", A_INT, 5, 0, true);
        a->define("buildDate", A_INT, 20260801, 0, true);
        a->defineString("platform", "Linux64 (stand-in)", true);
        a->defineString("version", "15.5", true);
        a->defineString("copyright", "Garlera stand-in engine, for tests only", true);
        a->defineString("info", "Plain stand-in of the native engine: random local search, no licence", true);
        a->defineString("licensePath", nullptr);
        a->defineString("licenseContent", nullptr);
        a->define("licenseMaxVersionCode", A_INT, 0, 0, true);
        a->define("licenseExpirationDate", A_LONG, 0, 0, true);
        return a;
    }();
    return *g;
}

HX_API void hx_set_exception_callback(ExceptionHook callback, void* userData)
{
    exceptionHook = callback;
    exceptionUserData = userData;
}

HX_API void hx_interrupt(const char* reason, void* exdata)
{
    interrupts.push_back({reason ? reason : "", exdata, callDepth});
}

HX_API void* hx_create_optimizer(void) { return GUARD(return (void*) new Optimizer();); }

HX_API void hx_delete_optimizer(void* o)
{
    GUARD(if (!o) return; Optimizer* opt = optimizer(o);
          if (opt->state == ST_RUNNING) fail(ERR_API, "Cannot delete a running optimizer");
          delete opt;);
}

HX_API int hx_state(void* o) { return GUARD(return optimizer(o)->state;); }

HX_API int hx_to_string(void* o, char* s, int n)
{
    return GUARD(Optimizer* opt = optimizer(o);
                 static const char* states[] = {"Modeling", "Running", "Paused", "Stopped"};
                 std::ostringstream out;
                 out << "GarleraOptimizer (stand-in) state " << states[opt->state] << ", "
                     << opt->nodes.size() << " expressions, " << opt->decisions().size() << " decisions, "
                     << opt->constraints.size() << " constraints, " << opt->objectives.size() << " objectives";
                 return outString(out.str(), s, n););
}

HX_API void* hx_params(void* o) { return GUARD(return (void*) &optimizer(o)->params;); }
HX_API void* hx_stats(void* o) { return GUARD(return (void*) &optimizer(o)->stats;); }
HX_API void* hx_globals(void) { return GUARD(return (void*) &globals();); }
HX_API int hx_version_code(void) { return GUARD(return 155;); }

HX_API void* hx_add_phase(void* o)
{
    return GUARD(Optimizer* opt = optimizer(o);
                 if (opt->state == ST_RUNNING) fail(ERR_API, "Cannot add a phase while running");
                 auto phase = std::make_unique<Phase>();
                 phase->attrs.define("timeLimit", A_INT, 0);
                 phase->attrs.define("iterationLimit", A_LONG, NO_LIMIT);
                 phase->attrs.define("optimizedObjective", A_INT, 0);
                 phase->attrs.define("enabled", A_BOOL, 1);
                 opt->phases.push_back(std::move(phase));
                 return (void*) opt->phases.back().get(););
}

HX_API void* hx_phase(void* o, int id)
{
    return GUARD(Optimizer* opt = optimizer(o);
                 if (id < 0 || id >= (int) opt->phases.size())
                     fail(ERR_API, "Phase index " + std::to_string(id) + " out of range [0, " +
                                       std::to_string(opt->phases.size()) + ")");
                 return (void*) opt->phases[id].get(););
}

HX_API int hx_nb_phases(void* o) { return GUARD(return (int) optimizer(o)->phases.size();); }

HX_API void* hx_phase_params(void* p)
{
    return GUARD(if (!p) fail(ERR_API, "Null phase"); return (void*) &static_cast<Phase*>(p)->attrs;);
}

HX_API int hx_phase_to_string(void* p, char* s, int n)
{
    return GUARD(if (!p) fail(ERR_API, "Null phase");
                 return outString("Phase " + static_cast<Phase*>(p)->attrs.toString(), s, n););
}

HX_API bool hx_attrs_is_defined(void* a, const char* name)
{
    return GUARD(return attrsOf(a).values.count(str(name, "attribute name")) > 0;);
}

HX_API int hx_attrs_type(void* a, const char* name) { return GUARD(return attrsOf(a).get(name).type;); }
HX_API bool hx_attrs_get_bool(void* a, const char* name) { return GUARD(return number(attrsOf(a), name).i != 0;); }
HX_API void hx_attrs_set_bool(void* a, const char* name, bool v) { GUARD(setNumber(attrsOf(a), name, v, 0, false);); }
HX_API int hx_attrs_get_int(void* a, const char* name) { return GUARD(return (int) number(attrsOf(a), name).i;); }
HX_API void hx_attrs_set_int(void* a, const char* name, int v) { GUARD(setNumber(attrsOf(a), name, v, 0, false);); }
HX_API int64_t hx_attrs_get_llong(void* a, const char* name) { return GUARD(return number(attrsOf(a), name).i;); }
HX_API void hx_attrs_set_llong(void* a, const char* name, int64_t v) { GUARD(setNumber(attrsOf(a), name, v, 0, false);); }
HX_API double hx_attrs_get_double(void* a, const char* name) { return GUARD(return number(attrsOf(a), name).d;); }
HX_API void hx_attrs_set_double(void* a, const char* name, double v) { GUARD(setNumber(attrsOf(a), name, 0, v, true);); }

HX_API int hx_attrs_get_string(void* a, const char* name, char* s, int n)
{
    return GUARD(Attr& attr = attrsOf(a).get(name);
                 if (attr.type != A_STRING) fail(ERR_API, std::string("Attribute '") + name + "' is not a string");
                 return attr.null ? 0 : outString(attr.s, s, n););
}

HX_API void hx_attrs_set_string(void* a, const char* name, const char* value)
{
    GUARD(Attrs& attrs = attrsOf(a);
          Attr& attr = attrs.set(name);
          if (attr.type != A_STRING) fail(ERR_API, std::string("Attribute '") + name + "' is not a string");
          attr.null = value == nullptr;
          attr.s = value ? value : "";
          // A licence content given replaces the licence path.
          if (&attrs == &globals() && !attr.null && std::string(name) == "licenseContent") {
              Attr& path = attrs.get("licensePath");
              path.null = true;
              path.s.clear();
          });
}

HX_API int hx_attrs_to_string(void* a, char* s, int n) { return GUARD(return outString(attrsOf(a).toString(), s, n);); }

HX_API void hx_set_log_writer(void* o, LogWriterHook writer, void* userData, int)
{
    GUARD(Optimizer* opt = optimizer(o); opt->logWriter = writer; opt->logUserData = userData;);
}

HX_API void hx_add_callback(void* o, int type, CallbackHook callback, void* userData)
{
    GUARD(Optimizer* opt = optimizer(o);
          if (type < 0 || type > 4) fail(ERR_API, "Unknown callback type " + std::to_string(type));
          if (!callback) fail(ERR_API, "Null callback");
          opt->callbacks.push_back({type, callback, userData}););
}

static bool removeCallback(Optimizer* opt, int type, CallbackHook callback, bool matchUserData, void* userData)
{
    for (size_t k = 0; k < opt->callbacks.size(); ++k) {
        auto& c = opt->callbacks[k];
        if (c.type == type && c.hook == callback && (!matchUserData || c.userData == userData)) {
            opt->callbacks.erase(opt->callbacks.begin() + k);
            return true;
        }
    }
    return false;
}

HX_API bool hx_remove_callback(void* o, int type, CallbackHook callback)
{
    return GUARD(return removeCallback(optimizer(o), type, callback, false, nullptr););
}

HX_API bool hx_remove_callback_2(void* o, int type, CallbackHook callback, void* userData)
{
    return GUARD(return removeCallback(optimizer(o), type, callback, true, userData););
}

static bool checkState(bool ok, const char* expected)
{
    if (!ok) fail(ERR_API, std::string("The optimizer must be ") + expected + " for this call");
    return true;
}

HX_API bool hx_check_modeling(void* o)
{
    return GUARD(return checkState(optimizer(o)->state == ST_MODELING, "in state Modeling"););
}
HX_API bool hx_check_modeling_or_stopped(void* o)
{
    return GUARD(int s = optimizer(o)->state; return checkState(s == ST_MODELING || s == ST_STOPPED, "in state Modeling or Stopped"););
}
HX_API bool hx_check_paused_or_stopped(void* o)
{
    return GUARD(int s = optimizer(o)->state; return checkState(s == 2 || s == ST_STOPPED, "in state Paused or Stopped"););
}
HX_API bool hx_check_not_running(void* o)
{
    return GUARD(return checkState(optimizer(o)->state != ST_RUNNING, "not running"););
}
HX_API bool hx_check_stopped(void* o)
{
    return GUARD(return checkState(optimizer(o)->state == ST_STOPPED, "in state Stopped"););
}
